/*
 * Drives a live MainForm through the Ui helper: menu clicks by caption, mouse strokes sent
 * straight to the protected handlers, and dialogs answered from a queue that must be filled before
 * the click that opens them. Each test builds a fresh window in a using block and then checks the
 * back buffer, screen pixels, status text or pen list. Coordinates are chosen against the 240x268
 * client area and the 3 px default width, with pixel checks placed just inside and just outside
 * each drawn edge.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SymeTro.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// Colours are compared as ARGB ints because Color equality also compares names, so
        /// Color.Blue would not equal the same pixel read back from a bitmap.
        /// </summary>
        static readonly int Blue = Color.Blue.ToArgb(), Red = Color.Red.ToArgb(), White = Color.White.ToArgb();

        static string Temp(string name)
        {
            // A fresh GUID in each name keeps tests and runs from reusing each other's files; name
            // supplies the extension.
            return Path.Combine(Path.GetTempPath(), "symetro-" + Guid.NewGuid().ToString("N") + name);
        }

        static string ImageFile(int width, int height, Color color)
        {
            string path = Temp(".png");
            using (Bitmap b = new Bitmap(width, height))
            {
                // One fill colour means any pixel of the image reads back as that colour.
                using (Graphics g = Graphics.FromImage(b)) g.Clear(color);
                b.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void StartsWithBluePenOnWhiteCanvas()
        {
            using (Ui ui = new Ui())
            {
                Assert.Equal("画笔: 3px, 蓝色", ui.Status);
                // The back buffer matches the 240x268 client area.
                Assert.Equal(new Size(240, 268), ui.Buffer.Size);
                Assert.Equal(White, ui.Buffer.GetPixel(120, 130).ToArgb());
                Assert.True(Ui.Item(ui.Menu.MenuItems, "画笔").Checked);
            }
        }

        [Fact]
        public void StripShowsTheSwatchAtTheBottomOfTheClientArea()
        {
            using (Ui ui = new Ui())
            {
                // Invalidate queues a repaint that the DoEvents inside Screen lets through before
                // the pixel is read.
                ui.Invalidate();
                // Height - 2 stays inside the bottom edge, where the swatch in the current colour
                // is expected.
                Assert.Equal(Blue, ui.Screen(1, ui.ClientSize.Height - 2).ToArgb());
            }
        }

        [Fact]
        public void PenEditorTakesTheRgbColourOnOkOnly()
        {
            using (Ui ui = new Ui())
            {
                // The first pass cancels the colour dialog and the second accepts it; the names
                // "False" and "True" differ, so the second save is not refused as a duplicate.
                foreach (bool ok in new[] { false, true })
                {
                    Ui.Answer("EditPenForm", f =>
                    {
                        Ui.Find<TextBox>(f, t => t.Name == "eName").Text = ok.ToString();
                        Ui.Press(f, "选择颜色");
                    });
                    Ui.Answer("ColorSelectorForm", f =>
                    {
                        Ui.Find<TrackBar>(f, t => t.Name == "trackBarRed").Value = 200;
                        // Menu item 0 accepts the choice; closing without it is the cancel path.
                        if (ok) f.Menu.MenuItems[0].PerformClick(); else f.Close();
                    });
                    // The editor gets this second answer once the colour dialog closes and it is
                    // topmost again.
                    Ui.Answer("EditPenForm", f => Ui.Press(f, "OK"));
                    ui.Click("保存当前画笔");
                }
                Assert.Equal(Blue, ui.Pens[0].Color.ToArgb());
                // From blue (0, 0, 255) only the red slider moved to 200, so the accepted colour
                // is (200, 0, 255).
                Assert.Equal(Color.FromArgb(200, 0, 255).ToArgb(), ui.Pens[1].Color.ToArgb());
            }
        }

        [Fact]
        public void PenStrokeGoesIntoTheBuffer()
        {
            using (Ui ui = new Ui())
            {
                ui.Stroke(50, 60, 100, 60);
                Assert.Equal(Blue, ui.Buffer.GetPixel(75, 60).ToArgb());
                // A 3 px line along y = 60 covers about rows 59..61, so row 64 stays white.
                Assert.Equal(White, ui.Buffer.GetPixel(75, 64).ToArgb());
            }
        }

        [Fact]
        public void WidthMenuWidensTheStroke()
        {
            using (Ui ui = new Ui())
            {
                ui.Click("10 px");
                ui.Stroke(50, 60, 100, 60);
                Assert.Equal("画笔: 10px, 蓝色", ui.Status);
                // At 10 px the line covers about rows 55..65, so row 64 turns blue.
                Assert.Equal(Blue, ui.Buffer.GetPixel(75, 64).ToArgb());
            }
        }

        [Fact]
        public void ColourMenuColoursTheStroke()
        {
            using (Ui ui = new Ui())
            {
                ui.Click("红色");
                ui.Stroke(50, 60, 100, 60);
                Assert.Equal("画笔: 3px, 红色", ui.Status);
                Assert.Equal(Red, ui.Buffer.GetPixel(75, 60).ToArgb());
                // Choosing red must uncheck the previously checked colour item.
                Assert.False(Ui.Item(ui.Menu.MenuItems, "蓝色").Checked);
            }
        }

        [Fact]
        public void RgbChoiceTakesThePaletteSquare()
        {
            using (Ui ui = new Ui())
            {
                Ui.Answer("ColorSelectorForm", f =>
                {
                    // Row 2, column 6 of the palette is (254, 254, 0).
                    Label palette = Ui.Find<Label>(f, l => l.Name == "labelPalette");
                    // Palette squares are a ninth of the form width and start two pixels below the
                    // label; the +1 puts the point just inside the square's corner.
                    int side = f.Width / 9, top = palette.Bottom + 2;
                    // OnMouseUp is protected, so it is invoked on the dialog through reflection.
                    typeof(Control).GetMethod("OnMouseUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(f, new object[] { new MouseEventArgs(MouseButtons.Left, 1, side * 6 + 1, top + side * 2 + 1, 0) });
                    Assert.Equal(254, Ui.Find<TrackBar>(f, t => t.Name == "trackBarGreen").Value);
                    f.Menu.MenuItems[0].PerformClick();
                });
                ui.Click("红绿蓝选择...");
                // (254, 254, 0) in hex is FE, FE, 00.
                Assert.Equal("画笔: 3px, #FEFE00", ui.Status);
            }
        }

        [Fact]
        public void ColourPickerTakesTheCanvasColour()
        {
            using (Ui ui = new Ui())
            {
                ui.Click("红色");
                ui.Stroke(50, 60, 100, 60);
                // Switching to black first shows that the reported red comes from the canvas, not
                // from the current colour.
                ui.Click("黑色");
                ui.Click("颜色拾取器");
                // Equal ends make a single click at (75, 60), the middle of the red line.
                ui.Stroke(75, 60, 75, 60);
                Assert.Equal("颜色拾取器: #FF0000", ui.Status);
                // A point past the back buffer, as on an enlarged window, keeps the colour.
                ui.Stroke(300, 300, 300, 300);
                Assert.Equal("颜色拾取器: #FF0000", ui.Status);
            }
        }

        [Fact]
        public void SprayerSpraysDotsWithinItsCircle()
        {
            using (Ui ui = new Ui())
            {
                // Two answers for two openings: the first accepts 20, the second sets 40 and
                // cancels, which must leave 20.
                Ui.Answer("SprayerOptionsForm", f =>
                {
                    Ui.Find<NumericUpDown>(f, n => true).Value = 20;
                    Ui.Press(f, "OK");
                });
                Ui.Answer("SprayerOptionsForm", f =>
                {
                    Ui.Find<NumericUpDown>(f, n => true).Value = 40;
                    Ui.Press(f, "取消");
                });
                ui.Click("喷枪");
                ui.Click("喷枪");
                Assert.Equal("喷枪: 20px, 蓝色", ui.Status);
                ui.Stroke(120, 130, 120, 130);
                int inside = 0;
                for (int x = 0; x < 240; x++)
                {
                    for (int y = 0; y < 268; y++)
                    {
                        int c = ui.Buffer.GetPixel(x, y).ToArgb();
                        // Every non-white pixel must be the pen's blue.
                        if (c == White) continue;
                        Assert.Equal(Blue, c);
                        // Size 20 gives radius 10, so each painted pixel lies within distance 10
                        // of (120, 130), squared 100.
                        Assert.True((x - 120) * (x - 120) + (y - 130) * (y - 130) <= 100);
                        inside++;
                    }
                }
                // Dots are random, so only containment and at least one hit are checked, not a
                // count.
                Assert.True(inside > 0);
            }
        }

        [Fact]
        public void ClearWhitensTheCanvas()
        {
            using (Ui ui = new Ui())
            {
                ui.Stroke(50, 60, 100, 60);
                ui.Click("清除");
                Assert.Equal(White, ui.Buffer.GetPixel(75, 60).ToArgb());
                // Clearing must reach both the buffer and the window.
                Assert.Equal(White, ui.Screen(75, 60).ToArgb());
            }
        }

        [Fact]
        public void RedisplayPaintsTheBufferAgain()
        {
            using (Ui ui = new Ui())
            {
                ui.Stroke(50, 60, 100, 60);
                // Drawing white straight on the window leaves the buffer untouched, so only a
                // repaint from it can bring the line back.
                using (Graphics g = ui.CreateGraphics()) g.Clear(Color.White);
                Assert.Equal(White, ui.Screen(75, 60).ToArgb());
                ui.Click("重新显示");
                Assert.Equal(Blue, ui.Screen(75, 60).ToArgb());
            }
        }

        [Fact]
        public void LoadCentresScalesOrRefusesAnImage()
        {
            using (Ui ui = new Ui())
            {
                string small = ImageFile(100, 50, Color.Red), large = ImageFile(480, 600, Color.Red), text = Temp(".png");
                File.WriteAllText(text, "no image");

                Ui.Answer("DialogForm", f => Ui.ChooseFile(f, small));
                ui.Click("载入图片");
                // 100x50 centred in 240x268 starts at x = 70, y = 109, so (71, 110) is inside and
                // (68, 110) outside.
                Assert.Equal(Red, ui.Buffer.GetPixel(71, 110).ToArgb());
                Assert.Equal(White, ui.Buffer.GetPixel(68, 110).ToArgb());

                // 480x600 is scaled to 214x268, 13 px from the left.
                Ui.Answer("DialogForm", f => Ui.ChooseFile(f, large));
                // The larger image brings up a message box first, and Yes lets the scaled load go
                // on.
                Ui.Answer("MessageBoxForm", f => f.DialogResult = DialogResult.Yes);
                ui.Click("载入图片");
                // The scaled image starts at x = 13, so x = 15 is red and x = 11 white.
                Assert.Equal(Red, ui.Buffer.GetPixel(15, 2).ToArgb());
                Assert.Equal(White, ui.Buffer.GetPixel(11, 2).ToArgb());

                string error = null;
                Ui.Answer("DialogForm", f => Ui.ChooseFile(f, text));
                // The message box caption is kept for the assertion, then the box is dismissed.
                Ui.Answer("MessageBoxForm", f => { error = f.Text; f.DialogResult = DialogResult.OK; });
                ui.Click("载入图片");
                Assert.Equal("无法载入图像", error.Trim());
                // The centre, red after the large image, reads white after the failed load.
                Assert.Equal(White, ui.Buffer.GetPixel(120, 130).ToArgb());
            }
        }

        [Fact]
        public void SaveTakesTheFormatFromTheTypedExtension()
        {
            using (Ui ui = new Ui())
            {
                // Only the typed .gif extension selects the format; reading the file back checks
                // its actual encoding.
                string path = Temp(".gif");
                Ui.Answer("DialogForm", f => Ui.ChooseFile(f, path));
                ui.Click("保存图片");
                using (Image saved = Image.FromFile(path))
                {
                    Assert.Equal(ImageFormat.Gif, saved.RawFormat);
                }
            }
        }

        [Fact]
        public void AboutShowsTheAssemblyNameAndVersion()
        {
            using (Ui ui = new Ui())
            {
                string shown = null;
                Ui.Answer("AboutForm", f =>
                {
                    // The dialog has a single label, so the first one found holds the name and
                    // version.
                    shown = Ui.Find<Label>(f, l => true).Text;
                    Ui.Press(f, "OK");
                });
                ui.Click("关于...");
                Assert.Equal("SymeTro\n" + typeof(MainForm).Assembly.GetName().Version, shown);
            }
        }

        [Fact]
        public void ExitWritesThePensFile()
        {
            // No using block: the 退出 item closes the window itself, which IsDisposed then
            // confirms.
            Ui ui = new Ui();
            ui.Click("退出");
            Assert.True(ui.IsDisposed);
            // The Ui constructor deleted this file, so its presence shows that exiting wrote it.
            Assert.True(File.Exists(new TmtCustomPenList().FileName));
        }

        [Fact]
        public void SavedPenIsActivatedFromMyPensAndItsNameIsUnique()
        {
            using (Ui ui = new Ui())
            {
                ui.Click("7 px");
                Ui.Answer("EditPenForm", f =>
                {
                    Ui.Find<TextBox>(f, t => t.Name == "eName").Text = "粗笔";
                    Ui.Press(f, "OK");
                });
                ui.Click("保存当前画笔");
                Assert.Equal("我的画笔:粗笔", ui.Status);

                ui.Click("1 px");
                ui.Click("粗笔");
                Assert.Equal("我的画笔:粗笔", ui.Status);
                // After switching to 1 px, choosing the saved pen brings back width 7, read from
                // the private field.
                Assert.Equal(7, ui.Field<int>("penWidth"));

                string refused = null;
                // A duplicate name is refused with an error box; the editor is then answered again
                // and cancelled, leaving one pen.
                Ui.Answer("EditPenForm", f =>
                {
                    Ui.Find<TextBox>(f, t => t.Name == "eName").Text = "粗笔";
                    Ui.Press(f, "OK");
                });
                Ui.Answer("MessageBoxForm", f => { refused = f.Text; f.DialogResult = DialogResult.OK; });
                Ui.Answer("EditPenForm", f => Ui.Press(f, "取消"));
                ui.Click("保存当前画笔");
                Assert.Equal("错误", refused.Trim());
                Assert.Single(ui.Pens);
            }
        }

        [Fact]
        public void PenManagerEditsAndRemovesPens()
        {
            using (Ui ui = new Ui())
            {
                // Pens go straight into the private list, bypassing the save path.
                ui.Pens.Add(new TmtCustomPen { Name = "甲", Width = 3, Color = Color.Red });
                ui.Pens.Add(new TmtCustomPen { Name = "乙", Width = 5, Color = Color.Green });
                ui.Click("画笔");
                ui.Click("5 px");
                Ui.Answer("PenManagerForm", f =>
                {
                    Ui.Find<ListBox>(f, l => true).SelectedIndex = 0;
                    Ui.Press(f, "编辑");
                });
                Ui.Answer("EditPenForm", f =>
                {
                    Ui.Find<TextBox>(f, t => t.Name == "eName").Text = "丙";
                    Ui.Find<NumericUpDown>(f, n => true).Value = 9;
                    Ui.Press(f, "OK");
                });
                // The same manager gets its second answer once the editor closes, with the edited
                // name already listed.
                Ui.Answer("PenManagerForm", f =>
                {
                    ListBox list = Ui.Find<ListBox>(f, l => true);
                    Assert.Equal("丙", list.Items[0].ToString());
                    // Index 1 is 乙, which is removed; OK then closes with one pen left.
                    list.SelectedIndex = 1;
                    Ui.Press(f, "删除");
                    Ui.Press(f, "OK");
                });
                ui.Click("管理我的画笔");
                Assert.Single(ui.Pens);
                Assert.Equal(9, ui.Pens[0].Width);
                // After the manager closes, the menu must show the renamed pen and drop the
                // removed one.
                Assert.NotNull(Ui.Item(ui.Menu.MenuItems, "丙"));
                Assert.Null(Ui.Item(ui.Menu.MenuItems, "乙"));
            }
        }
    }
}
