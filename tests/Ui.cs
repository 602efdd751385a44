/*
 * A harness derived from MainForm in which one static Idle handler answers each queued dialog when
 * its type becomes the topmost visible form; this works because a modal dialog's own message loop
 * keeps raising Application.Idle. Answers must therefore be queued in the order the dialogs open,
 * before the click that opens them. MainForm's private fields and status property are read through
 * reflection, and tests run one at a time because the queue is static.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SymeTro.Tests
{
    /// <summary>
    /// MainForm as the start shows it, with the mouse through the protected On* methods and the
    /// modal dialogs answered in turn from Application.Idle.
    /// </summary>
    public class Ui : MainForm, IDisposable
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly Queue<KeyValuePair<string, Action<Form>>> Answers = new Queue<KeyValuePair<string, Action<Form>>>();

        static Ui()
        {
            // Registered once, in the static constructor; the last visible form in OpenForms is
            // taken as the topmost.
            Application.Idle += (s, e) =>
            {
                Form top = null;
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Visible) top = f;
                }
                // Only the head of the queue is tried, so an answer for a dialog that never shows
                // holds back every later one.
                if (Answers.Count > 0 && top != null && top.GetType().Name == Answers.Peek().Key)
                {
                    Answers.Dequeue().Value(top);
                }
            };
        }

        public Ui()
        {
            File.Delete(new TmtCustomPenList().FileName);
            // Drops answers an earlier test left unused; Show and DoEvents let the window finish
            // its first layout and paint before a test reads it.
            Answers.Clear();
            Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            // Unused answers are dropped so they cannot reach a later test's dialogs.
            Answers.Clear();
            Close();
        }

        /// <summary>The next dialog of this type, once it is the topmost form, gets this answer.</summary>
        public static void Answer(string formType, Action<Form> act)
        {
            Answers.Enqueue(new KeyValuePair<string, Action<Form>>(formType, act));
        }

        public static T Find<T>(Control c, Func<T, bool> match) where T : Control
        {
            foreach (Control k in c.Controls)
            {
                // Depth-first in control order: the first match wins, and null means none was
                // found.
                T found = k as T != null && match((T)k) ? (T)k : Find(k, match);
                if (found != null) return found;
            }
            return null;
        }

        public static void Press(Form f, string text)
        {
            // Captions carry trailing spaces, hence Trim; a missing button throws
            // NullReferenceException.
            Find<Button>(f, b => b.Text.Trim() == text).PerformClick();
        }

        /// <summary>Types the path into Mono's file dialog and presses Open or Save.</summary>
        public static void ChooseFile(Form f, string path)
        {
            Button ok = Find<Button>(f, b => b.Text == "Open" || b.Text == "Save");
            // The file-name combo box is the one level with the button.
            Find<ComboBox>(f, c => c.Top == ok.Top).Text = path;
            ok.PerformClick();
        }

        public void Click(string text)
        {
            // PerformClick runs the handler synchronously, including any modal dialog it opens;
            // DoEvents then flushes the messages left behind.
            Item(Menu.MenuItems, text).PerformClick();
            Application.DoEvents();
        }

        public static MenuItem Item(Menu.MenuItemCollection items, string text)
        {
            foreach (MenuItem mi in items)
            {
                // Captions are trimmed and submenus are searched recursively; the result is null
                // when no item matches.
                MenuItem found = mi.Text.Trim() == text ? mi : Item(mi.MenuItems, text);
                if (found != null) return found;
            }
            return null;
        }

        public void Stroke(int x1, int y1, int x2, int y2)
        {
            // There is one move from start to end, so a stroke is a single segment, and equal ends
            // make a click.
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x1, y1, 0));
            OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x2, y2, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x2, y2, 0));
        }

        public T Field<T>(string name)
        {
            // GetField is called on typeof(MainForm) because a base class's private fields are not
            // found through the derived type.
            return (T)typeof(MainForm).GetField(name, Private).GetValue(this);
        }

        public Bitmap Buffer { get { return Field<Bitmap>("im"); } }

        public TmtCustomPenList Pens { get { return Field<TmtCustomPenList>("PenList"); } }

        public string Status
        {
            get { return ((string)typeof(MainForm).GetProperty("CurrentToolString", Private).GetValue(this, null)).Trim(); }
        }

        /// <summary>What the screen shows at this point of the client area.</summary>
        public Color Screen(int x, int y)
        {
            // Pending paints are flushed first; the pixel comes from the screen, so the window
            // must be visible and uncovered.
            Application.DoEvents();
            using (Bitmap b = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.CopyFromScreen(PointToScreen(new Point(x, y)), Point.Empty, new Size(1, 1));
                }
                return b.GetPixel(0, 0);
            }
        }
    }
}
