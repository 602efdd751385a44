/*
 * Lets the user build an RGB color with three 0–255 sliders, or by clicking a 3×9 grid of preset
 * swatches painted below them, and shows the result in a preview panel. Each slider's ValueChanged
 * handler refreshes its two-line label and calls UpdateColor, which rebuilds FColor from all three
 * slider values and paints the preview, so the sliders are the one source of the color. A swatch
 * click only sets the sliders. The Paint and MouseUp handlers compute the same grid geometry, so a
 * clicked cell maps to the color drawn there. The OK menu item sets DialogResult so a modal caller
 * can then read Color.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace SymeTro
{
	public class ColorSelectorForm : System.Windows.Forms.Form
	{
        #region 字段/属性/方法

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem miOK;
        private System.Windows.Forms.Panel panelColorDemoContainer;
        private System.Windows.Forms.Panel panelRed;
        private System.Windows.Forms.Label labelRed;
        private System.Windows.Forms.TrackBar trackBarRed;
        private System.Windows.Forms.Panel panelGreen;
        private System.Windows.Forms.TrackBar trackBarGreen;
        private System.Windows.Forms.Label labelGreen;
        private System.Windows.Forms.Panel panelBlue;
        private System.Windows.Forms.TrackBar trackBarBlue;
        private System.Windows.Forms.Label labelBlue;
        private System.Windows.Forms.Panel panelColorDemo;
        private System.Windows.Forms.Label labelDemo;
        private System.Windows.Forms.Panel panelRedDemo;
        private System.Windows.Forms.Panel panelGreenDemo;
        private System.Windows.Forms.Panel panelBlueDemo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelPalette;

        /// <summary>
        /// Color last built by UpdateColor from the three sliders; its alpha is always 255.
        /// </summary>
        private Color FColor;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.panelColorDemoContainer = new System.Windows.Forms.Panel();
            this.panelColorDemo = new System.Windows.Forms.Panel();
            this.labelDemo = new System.Windows.Forms.Label();
            this.panelRed = new System.Windows.Forms.Panel();
            this.trackBarRed = new System.Windows.Forms.TrackBar();
            this.panelRedDemo = new System.Windows.Forms.Panel();
            this.labelRed = new System.Windows.Forms.Label();
            this.panelGreen = new System.Windows.Forms.Panel();
            this.trackBarGreen = new System.Windows.Forms.TrackBar();
            this.panelGreenDemo = new System.Windows.Forms.Panel();
            this.labelGreen = new System.Windows.Forms.Label();
            this.panelBlue = new System.Windows.Forms.Panel();
            this.trackBarBlue = new System.Windows.Forms.TrackBar();
            this.panelBlueDemo = new System.Windows.Forms.Panel();
            this.labelBlue = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelPalette = new System.Windows.Forms.Label();
            this.panelColorDemoContainer.SuspendLayout();
            this.panelRed.SuspendLayout();
            this.panelGreen.SuspendLayout();
            this.panelBlue.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miOK);
            // 
            // miOK
            // 
            this.miOK.Text = "OK";
            this.miOK.Click += new System.EventHandler(this.miOK_Click);
            // 
            // panelColorDemoContainer
            // 
            this.panelColorDemoContainer.Controls.Add(this.panelColorDemo);
            this.panelColorDemoContainer.Controls.Add(this.labelDemo);
            this.panelColorDemoContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelColorDemoContainer.Location = new System.Drawing.Point(0, 0);
            this.panelColorDemoContainer.Name = "panelColorDemoContainer";
            this.panelColorDemoContainer.Size = new System.Drawing.Size(240, 35);
            // 
            // panelColorDemo
            // 
            this.panelColorDemo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.panelColorDemo.Location = new System.Drawing.Point(73, 5);
            this.panelColorDemo.Name = "panelColorDemo";
            this.panelColorDemo.Size = new System.Drawing.Size(162, 25);
            // 
            // labelDemo
            // 
            this.labelDemo.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelDemo.Location = new System.Drawing.Point(0, 0);
            this.labelDemo.Name = "labelDemo";
            this.labelDemo.Size = new System.Drawing.Size(69, 35);
            this.labelDemo.Text = "颜色演示      ";
            // 
            // panelRed
            // 
            this.panelRed.Controls.Add(this.trackBarRed);
            this.panelRed.Controls.Add(this.panelRedDemo);
            this.panelRed.Controls.Add(this.labelRed);
            this.panelRed.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelRed.Location = new System.Drawing.Point(0, 50);
            this.panelRed.Name = "panelRed";
            this.panelRed.Size = new System.Drawing.Size(240, 36);
            // 
            // trackBarRed
            // 
            this.trackBarRed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trackBarRed.Location = new System.Drawing.Point(63, 0);
            this.trackBarRed.Maximum = 255;
            this.trackBarRed.Name = "trackBarRed";
            this.trackBarRed.Size = new System.Drawing.Size(177, 36);
            this.trackBarRed.TabIndex = 1;
            this.trackBarRed.TickFrequency = 20;
            this.trackBarRed.ValueChanged += new System.EventHandler(this.trackBarRed_ValueChanged);
            // 
            // panelRedDemo
            // 
            this.panelRedDemo.BackColor = System.Drawing.Color.Red;
            this.panelRedDemo.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelRedDemo.Location = new System.Drawing.Point(44, 0);
            this.panelRedDemo.Name = "panelRedDemo";
            this.panelRedDemo.Size = new System.Drawing.Size(19, 36);
            // 
            // labelRed
            // 
            this.labelRed.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelRed.Location = new System.Drawing.Point(0, 0);
            this.labelRed.Name = "labelRed";
            this.labelRed.Size = new System.Drawing.Size(44, 36);
            this.labelRed.Text = "红色 ";
            // 
            // panelGreen
            // 
            this.panelGreen.Controls.Add(this.trackBarGreen);
            this.panelGreen.Controls.Add(this.panelGreenDemo);
            this.panelGreen.Controls.Add(this.labelGreen);
            this.panelGreen.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelGreen.Location = new System.Drawing.Point(0, 86);
            this.panelGreen.Name = "panelGreen";
            this.panelGreen.Size = new System.Drawing.Size(240, 36);
            // 
            // trackBarGreen
            // 
            this.trackBarGreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trackBarGreen.Location = new System.Drawing.Point(63, 0);
            this.trackBarGreen.Maximum = 255;
            this.trackBarGreen.Name = "trackBarGreen";
            this.trackBarGreen.Size = new System.Drawing.Size(177, 36);
            this.trackBarGreen.TabIndex = 1;
            this.trackBarGreen.TickFrequency = 20;
            this.trackBarGreen.ValueChanged += new System.EventHandler(this.trackBarGreen_ValueChanged);
            // 
            // panelGreenDemo
            // 
            this.panelGreenDemo.BackColor = System.Drawing.Color.Lime;
            this.panelGreenDemo.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelGreenDemo.Location = new System.Drawing.Point(44, 0);
            this.panelGreenDemo.Name = "panelGreenDemo";
            this.panelGreenDemo.Size = new System.Drawing.Size(19, 36);
            // 
            // labelGreen
            // 
            this.labelGreen.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelGreen.Location = new System.Drawing.Point(0, 0);
            this.labelGreen.Name = "labelGreen";
            this.labelGreen.Size = new System.Drawing.Size(44, 36);
            this.labelGreen.Text = "绿色   ";
            // 
            // panelBlue
            // 
            this.panelBlue.Controls.Add(this.trackBarBlue);
            this.panelBlue.Controls.Add(this.panelBlueDemo);
            this.panelBlue.Controls.Add(this.labelBlue);
            this.panelBlue.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelBlue.Location = new System.Drawing.Point(0, 122);
            this.panelBlue.Name = "panelBlue";
            this.panelBlue.Size = new System.Drawing.Size(240, 36);
            // 
            // trackBarBlue
            // 
            this.trackBarBlue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trackBarBlue.Location = new System.Drawing.Point(63, 0);
            this.trackBarBlue.Maximum = 255;
            this.trackBarBlue.Name = "trackBarBlue";
            this.trackBarBlue.Size = new System.Drawing.Size(177, 36);
            this.trackBarBlue.TabIndex = 1;
            this.trackBarBlue.TickFrequency = 20;
            this.trackBarBlue.ValueChanged += new System.EventHandler(this.trackBarBlue_ValueChanged);
            // 
            // panelBlueDemo
            // 
            this.panelBlueDemo.BackColor = System.Drawing.Color.Blue;
            this.panelBlueDemo.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelBlueDemo.Location = new System.Drawing.Point(44, 0);
            this.panelBlueDemo.Name = "panelBlueDemo";
            this.panelBlueDemo.Size = new System.Drawing.Size(19, 36);
            // 
            // labelBlue
            // 
            this.labelBlue.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelBlue.Location = new System.Drawing.Point(0, 0);
            this.labelBlue.Name = "labelBlue";
            this.labelBlue.Size = new System.Drawing.Size(44, 36);
            this.labelBlue.Text = "蓝色  ";
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(0, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(240, 15);
            this.label1.Text = "拾取器   ";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelPalette
            // 
            this.labelPalette.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelPalette.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelPalette.Location = new System.Drawing.Point(0, 158);
            this.labelPalette.Name = "labelPalette";
            this.labelPalette.Size = new System.Drawing.Size(240, 15);
            this.labelPalette.Text = "调色板    ";
            this.labelPalette.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ColorSelectorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelPalette);
            this.Controls.Add(this.panelBlue);
            this.Controls.Add(this.panelGreen);
            this.Controls.Add(this.panelRed);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panelColorDemoContainer);
            this.Menu = this.mainMenu1;
            this.Name = "ColorSelectorForm";
            this.Text = "红绿蓝选择       ";
            this.Load += new System.EventHandler(this.ColorSelectorForm_Load);
            this.Paint += new PaintEventHandler(this.ColorSelectorForm_Paint);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorSelectorForm_MouseUp);
            this.panelColorDemoContainer.ResumeLayout(false);
            this.panelRed.ResumeLayout(false);
            this.panelGreen.ResumeLayout(false);
            this.panelBlue.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        public Color Color
        {
            get
            {
                return this.FColor;
            }
        }

        public ColorSelectorForm(Color initialColor)
        {
            this.InitializeComponent();

            // R, G and B are bytes, so they always fit the 0..255 slider range. A TrackBar raises
            // ValueChanged only when the value actually changes, so a zero channel runs no
            // handler; the explicit label texts and UpdateColor call below set the labels and
            // preview either way.
            this.trackBarRed.Value = initialColor.R;
            this.trackBarGreen.Value = initialColor.G;
            this.trackBarBlue.Value = initialColor.B;

            // Concatenating the string, the '\n' char and the int gives a two-line caption: the
            // channel name above its number.
            this.labelRed.Text = "红色 " + '\n' + this.trackBarRed.Value;
            this.labelGreen.Text = "绿色   " + '\n' + this.trackBarGreen.Value;
            this.labelBlue.Text = "蓝色  " + '\n' + this.trackBarBlue.Value;

            this.UpdateColor();
        }

        private void UpdateColor()
        {
            // The three-argument FromArgb sets alpha to 255, so any alpha in the initial color is
            // dropped.
            this.FColor = Color.FromArgb(this.trackBarRed.Value, this.trackBarGreen.Value, this.trackBarBlue.Value);
            this.panelColorDemo.BackColor = this.FColor;
        }

        private void trackBarRed_ValueChanged(object sender, System.EventArgs e)
        {
            this.labelRed.Text = "红色 " + '\n' + this.trackBarRed.Value;
            this.UpdateColor();
        }

        private void trackBarGreen_ValueChanged(object sender, System.EventArgs e)
        {
            this.labelGreen.Text = "绿色   " + '\n' + this.trackBarGreen.Value;
            this.UpdateColor();
        }

        private void trackBarBlue_ValueChanged(object sender, System.EventArgs e)
        {
            this.labelBlue.Text = "蓝色  " + '\n' + this.trackBarBlue.Value;
            this.UpdateColor();
        }

        private void ColorSelectorForm_Paint(Object sender, PaintEventArgs pearg)
        {
            int squareSide, i, j;
            // The grid starts 2 pixels below the palette caption, with squares of a ninth of the
            // form width; MouseUp repeats both values, and they must stay equal or clicks land on
            // the wrong color.
            int top = this.labelPalette.Top + this.labelPalette.Height+2;

            Graphics gr = this.CreateGraphics();
            squareSide = this.Width / 9;

            for (i = 0; i < 3; i++)
            {
                for (j = 0; j < 9; j++)
                {
                    // Row i sets red, and column j sets green by j/3 and blue by j%3, each in
                    // steps of 127 (0, 127, 254); for example i=1, j=5 gives (127, 127, 254).
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(i * 127, (j/3) * 127, (j%3) *127)))
                    {
                        gr.FillRectangle(brush, 
                            j * squareSide, top + i * squareSide, squareSide, squareSide);
                    }
                }
            }
            gr.Dispose();
        }

        private void miOK_Click(object sender, System.EventArgs e)
        {
            // On a form shown with ShowDialog, setting DialogResult closes it and makes ShowDialog
            // return OK.
            this.DialogResult = DialogResult.OK;
        }

        private void ColorSelectorForm_Load(object sender, System.EventArgs e)
        {

        }

        private void ColorSelectorForm_MouseUp(Object sender, MouseEventArgs me)
        {
            int top = this.labelPalette.Top + this.labelPalette.Height+2;
            int squareSide = this.Width / 9;
            // Clicks outside the grid, including on its edges, leave the color unchanged.
            if (me.X <= 0 || me.X >= squareSide * 9)
            {
                return;
            }
            if (me.Y <= top || me.Y >= top + squareSide * 3)
            {
                return;
            }

            // This reverses the Paint mapping. With squareSide 26, a click at X=140, Y=top+30
            // gives column 5 (g = 5/3·127 = 127, b = 5%3·127 = 254) and row 1 (r = 127); no value
            // exceeds 254, so all fit the sliders.
            Int32 r = ((me.Y - top) / squareSide) * 127;
            Int32 g = (me.X / squareSide / 3) * 127;
            Int32 b = ((me.X / squareSide) % 3) * 127;
            this.trackBarRed.Value = r;
            this.trackBarGreen.Value = g;
            this.trackBarBlue.Value = b;
            // Each slider assignment above already updates its label and the preview when the
            // value changes; this call also covers a click on the color that is already selected.
            this.UpdateColor();
        }
        #endregion
    }
}
