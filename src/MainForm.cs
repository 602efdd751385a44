/*
 * Runs a small paint program's main window. Mouse events apply the current tool (pen, color picker
 * or sprayer) by drawing both onto the screen and into an off-screen bitmap, and Paint copies that
 * bitmap back with a color swatch and tool label at the bottom. Menus set width, color and tool,
 * and picking a width or color by hand drops any active saved pen. Saved pens live in a
 * TmtCustomPenList that is loaded when the form loads and saved on close or after edits, and
 * FillPensMenu mirrors that list as menu items. Images are loaded into and saved from the same
 * bitmap.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SymeTro
{
    public class MainForm : System.Windows.Forms.Form
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem miDrawing;
		private System.Windows.Forms.MenuItem miPenWidth;
		private System.Windows.Forms.MenuItem miColor;
		private System.Windows.Forms.MenuItem miExit;
		private System.Windows.Forms.MenuItem mi1px;
		private System.Windows.Forms.MenuItem mi3px;
		private System.Windows.Forms.MenuItem mi5px;
		private System.Windows.Forms.MenuItem mi7px;
		private System.Windows.Forms.MenuItem mi10px;
		private System.Windows.Forms.MenuItem miWhite;
		private System.Windows.Forms.MenuItem miBlack;
		private System.Windows.Forms.MenuItem miGreen;
		private System.Windows.Forms.MenuItem miBlue;
		private System.Windows.Forms.MenuItem miRed;
		private System.Windows.Forms.MenuItem miYellow;
		private System.Windows.Forms.MenuItem miBrown;
		private System.Windows.Forms.MenuItem miClear;
		private System.Windows.Forms.MenuItem miFile;
		private System.Windows.Forms.MenuItem miLoadImage;
		private System.Windows.Forms.MenuItem miSaveImage;
		private System.Windows.Forms.MenuItem miToolSeparator;
		private System.Windows.Forms.MenuItem miAboutSeparator;
		private System.Windows.Forms.MenuItem miAbout;
		private System.Windows.Forms.MenuItem miExitSeparator;
		private System.Windows.Forms.MenuItem miRgbSeparator;
		private System.Windows.Forms.MenuItem miRgbColor;
		private System.Windows.Forms.MenuItem miMyPens;
		private System.Windows.Forms.MenuItem miMyPensSeparator;
		private System.Windows.Forms.MenuItem miRedisplay;
		private System.Windows.Forms.MenuItem miCurrentTool;
		private System.Windows.Forms.MenuItem miPen;
		private System.Windows.Forms.MenuItem miWidthSeparator;
		private System.Windows.Forms.MenuItem miColorPicker;
		private System.Windows.Forms.MenuItem miSprayer;
		/// <summary>
		/// Created disabled. It is enabled only while the sprayer button is held, and each tick
		/// sprays once at the last recorded position.
		/// </summary>
		private System.Windows.Forms.Timer sprayerTimer;
        #endregion

		#region Fields
		/// <summary>
		/// Last pointer position. For the pen it is the start of the next line segment; for the
		/// sprayer it is where each timer tick sprays.
		/// </summary>
		private int startX;
		private int startY;
		/// <summary>
		/// End of the segment being drawn. It is copied into startX/startY after each move so that
		/// segments chain.
		/// </summary>
		private int endX;
		private int endY;
		/// <summary>
		/// True only between a pen MouseDown and MouseUp. While it is false, MouseMove draws
		/// nothing for the pen.
		/// </summary>
		private bool isPainting;
		private int penWidth;
		private Color currentColor;
		private MT_Tool CurrentTool;
		/// <summary>
		/// Back buffer holding the whole picture. Every mark is drawn into it as well as onto the
		/// screen, and Paint, PickColor and Save read from it.
		/// </summary>
		private Bitmap im;
		/// <summary>
		/// Drawing surface for im, kept open for the form's lifetime.
		/// </summary>
		private Graphics imG;
		private Font toolFont;
		private Brush toolBrush;
		/// <summary>
		/// Null between strokes. It is created on the first move of a pen stroke and disposed on
		/// MouseUp.
		/// </summary>
		private Pen paintingPen;
		/// <summary>
		/// Strip at the bottom of the client area. It is invalidated after a color pick so the
		/// swatch and label refresh.
		/// </summary>
		private Rectangle BottomArea;
		/// <summary>
		/// Non-null only while the width and color come from a saved pen. UnsetWidth and UnsetColor
		/// reset it to null.
		/// </summary>
		private TmtCustomPen CustomPen;
		private TmtCustomPenList PenList;
		private MenuItem miSavePen;
		private MenuItem miPenManager;
		private MenuItem miPenSeparator;
		private MenuItem miPensEmpty;
		#endregion

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose, not from the
            // finalizer.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent
        /// <summary>
        /// Builds the File and Drawing menus and wires every menu click plus the mouse, paint, load
        /// and close handlers. It also sets the client size that the constructor reads for the back
        /// buffer. The sprayer timer ticks every 50 ms, roughly twenty sprays a second.
        /// </summary>
        private void InitializeComponent()
		{
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.miFile = new System.Windows.Forms.MenuItem();
            this.miLoadImage = new System.Windows.Forms.MenuItem();
            this.miSaveImage = new System.Windows.Forms.MenuItem();
            this.miAboutSeparator = new System.Windows.Forms.MenuItem();
            this.miAbout = new System.Windows.Forms.MenuItem();
            this.miExitSeparator = new System.Windows.Forms.MenuItem();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.miDrawing = new System.Windows.Forms.MenuItem();
            this.miClear = new System.Windows.Forms.MenuItem();
            this.miRedisplay = new System.Windows.Forms.MenuItem();
            this.miToolSeparator = new System.Windows.Forms.MenuItem();
            this.miPenWidth = new System.Windows.Forms.MenuItem();
            this.mi1px = new System.Windows.Forms.MenuItem();
            this.mi3px = new System.Windows.Forms.MenuItem();
            this.mi5px = new System.Windows.Forms.MenuItem();
            this.mi7px = new System.Windows.Forms.MenuItem();
            this.mi10px = new System.Windows.Forms.MenuItem();
            this.miColor = new System.Windows.Forms.MenuItem();
            this.miWhite = new System.Windows.Forms.MenuItem();
            this.miBlack = new System.Windows.Forms.MenuItem();
            this.miGreen = new System.Windows.Forms.MenuItem();
            this.miBlue = new System.Windows.Forms.MenuItem();
            this.miRed = new System.Windows.Forms.MenuItem();
            this.miYellow = new System.Windows.Forms.MenuItem();
            this.miBrown = new System.Windows.Forms.MenuItem();
            this.miRgbSeparator = new System.Windows.Forms.MenuItem();
            this.miRgbColor = new System.Windows.Forms.MenuItem();
            this.miMyPensSeparator = new System.Windows.Forms.MenuItem();
            this.miMyPens = new System.Windows.Forms.MenuItem();
            this.miCurrentTool = new System.Windows.Forms.MenuItem();
            this.miWidthSeparator = new System.Windows.Forms.MenuItem();
            this.miPen = new System.Windows.Forms.MenuItem();
            this.miColorPicker = new System.Windows.Forms.MenuItem();
            this.miSprayer = new System.Windows.Forms.MenuItem();
            this.sprayerTimer = new System.Windows.Forms.Timer();

            this.SuspendLayout();

            // 
            // mainMenu
            // 

            this.mainMenu.MenuItems.Add(this.miFile);
            this.mainMenu.MenuItems.Add(this.miDrawing);

            // 
            // miFile
            // 

            this.miFile.MenuItems.Add(this.miLoadImage);
            this.miFile.MenuItems.Add(this.miSaveImage);
            this.miFile.MenuItems.Add(this.miAboutSeparator);
            this.miFile.MenuItems.Add(this.miAbout);
            this.miFile.MenuItems.Add(this.miExitSeparator);
            this.miFile.MenuItems.Add(this.miExit);
            this.miFile.Text = "文件  ";

            // 
            // miLoadImage
            // 

            this.miLoadImage.Text = "载入图片        ";
            this.miLoadImage.Click += new System.EventHandler(this.miLoadImage_Click);

            // 
            // miSaveImage
            // 

            this.miSaveImage.Text = "保存图片        ";
            this.miSaveImage.Click += new System.EventHandler(this.miSaveImage_Click);

            // 
            // miAboutSeparator
            // 

            this.miAboutSeparator.Text = "-";

            // 
            // miAbout
            // 

            this.miAbout.Text = "关于...   ";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);

            // 
            // miExitSeparator
            // 

            this.miExitSeparator.Text = "-";

            // 
            // miExit
            // 

            this.miExit.Text = "退出  ";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);

            // 
            // miDrawing
            // 

            this.miDrawing.MenuItems.Add(this.miClear);
            this.miDrawing.MenuItems.Add(this.miRedisplay);
            this.miDrawing.MenuItems.Add(this.miToolSeparator);
            this.miDrawing.MenuItems.Add(this.miCurrentTool);
            this.miDrawing.MenuItems.Add(this.miWidthSeparator);
            this.miDrawing.MenuItems.Add(this.miPenWidth);
            this.miDrawing.MenuItems.Add(this.miColor);
            this.miDrawing.MenuItems.Add(this.miMyPensSeparator);
            this.miDrawing.MenuItems.Add(this.miMyPens);
            this.miDrawing.Text = "绘画     ";

            // 
            // miClear
            // 

            this.miClear.Text = "清除   ";
            this.miClear.Click += new System.EventHandler(this.miClear_Click);

            // 
            // miRedisplay
            // 

            this.miRedisplay.Text = "重新显示     ";
            this.miRedisplay.Click += new System.EventHandler(this.miRedisplay_Click);

            // 
            // miToolSeparator
            // 

            this.miToolSeparator.Text = "-";

            // 
            // miPenWidth
            // 

            this.miPenWidth.MenuItems.Add(this.mi1px);
            this.miPenWidth.MenuItems.Add(this.mi3px);
            this.miPenWidth.MenuItems.Add(this.mi5px);
            this.miPenWidth.MenuItems.Add(this.mi7px);
            this.miPenWidth.MenuItems.Add(this.mi10px);
            this.miPenWidth.Text = "画笔宽度     ";

            // 
            // mi1px
            // 

            this.mi1px.Text = "1 px";
            this.mi1px.Click += new System.EventHandler(this.mi1px_Click);

            // 
            // mi3px
            // 

            this.mi3px.Text = "3 px";
            this.mi3px.Click += new System.EventHandler(this.mi3px_Click);

            // 
            // mi5px
            // 

            this.mi5px.Text = "5 px";
            this.mi5px.Click += new System.EventHandler(this.mi5px_Click);

            // 
            // mi7px
            // 

            this.mi7px.Text = "7 px";
            this.mi7px.Click += new System.EventHandler(this.mi7px_Click);

            // 
            // mi10px
            // 

            this.mi10px.Text = "10 px";
            this.mi10px.Click += new System.EventHandler(this.mi10px_Click);

            // 
            // miColor
            // 

            this.miColor.MenuItems.Add(this.miWhite);
            this.miColor.MenuItems.Add(this.miBlack);
            this.miColor.MenuItems.Add(this.miGreen);
            this.miColor.MenuItems.Add(this.miBlue);
            this.miColor.MenuItems.Add(this.miRed);
            this.miColor.MenuItems.Add(this.miYellow);
            this.miColor.MenuItems.Add(this.miBrown);
            this.miColor.MenuItems.Add(this.miRgbSeparator);
            this.miColor.MenuItems.Add(this.miRgbColor);
            this.miColor.Text = "颜色   ";

            // 
            // miWhite
            // 

            this.miWhite.Text = "白色   ";
            this.miWhite.Click += new System.EventHandler(this.miWhite_Click);

            // 
            // miBlack
            // 

            this.miBlack.Text = "黑色   ";
            this.miBlack.Click += new System.EventHandler(this.miBlack_Click);

            // 
            // miGreen
            // 

            this.miGreen.Text = "绿色   ";
            this.miGreen.Click += new System.EventHandler(this.miGreen_Click);

            // 
            // miBlue
            // 

            this.miBlue.Text = "蓝色  ";
            this.miBlue.Click += new System.EventHandler(this.miBlue_Click);

            // 
            // miRed
            // 

            this.miRed.Text = "红色 ";
            this.miRed.Click += new System.EventHandler(this.miRed_Click);

            // 
            // miYellow
            // 

            this.miYellow.Text = "黄色    ";
            this.miYellow.Click += new System.EventHandler(this.miYellow_Click);

            // 
            // miBrown
            // 

            this.miBrown.Text = "棕色   ";
            this.miBrown.Click += new System.EventHandler(this.miBrown_Click);

            // 
            // miRgbSeparator
            // 

            this.miRgbSeparator.Text = "-";

            // 
            // miRgbColor
            // 

            this.miRgbColor.Text = "红绿蓝选择...       ";
            this.miRgbColor.Click += new System.EventHandler(this.miRgbColor_Click);

            // 
            // miMyPensSeparator
            // 

            this.miMyPensSeparator.Text = "-";

            // 
            // miMyPens
            // 

            this.miMyPens.Text = "我的画笔   ";

            // 
            // miCurrentTool
            // 

            this.miCurrentTool.MenuItems.Add(this.miPen);
            this.miCurrentTool.MenuItems.Add(this.miColorPicker);
            this.miCurrentTool.MenuItems.Add(this.miSprayer);
            this.miCurrentTool.Text = "当前工具        ";

            // 
            // miWidthSeparator
            // 

            this.miWidthSeparator.Text = "-";

            // 
            // miPen
            // 

            this.miPen.Text = "画笔 ";
            this.miPen.Click += new System.EventHandler(this.miPen_Click);

            // 
            // miColorPicker
            // 

            this.miColorPicker.Text = "颜色拾取器       ";
            this.miColorPicker.Click += new System.EventHandler(this.miColorPicker_Click);

            // 
            // miSprayer
            // 

            this.miSprayer.Text = "喷枪     ";
            this.miSprayer.Click += new System.EventHandler(this.miSprayer_Click);

            // 
            // sprayerTimer
            // 

            this.sprayerTimer.Interval = 50;
            this.sprayerTimer.Tick += new System.EventHandler(this.sprayerTimer_Tick);


            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;

            this.ClientSize = new System.Drawing.Size(240, 268);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.Name = "MainForm";
            this.Text = "MiTo Team Paint";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MainForm_Paint);
            this.Closed += new System.EventHandler(this.MainForm_Closed);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);

            this.ResumeLayout(false);

        }
        #endregion

		#region Constructor
		/// <summary>
		/// InitializeComponent must run first. It sets ClientSize, which sizes the back buffer and
		/// BottomArea, and creates the menu items checked below. The defaults are a 3 px blue pen.
		/// </summary>
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            this.isPainting = false;
            this.PenList = new TmtCustomPenList();
            // Creates only the fixed My Pens items. The menu itself is filled in MainForm_Load,
            // after PenList.Load.
            this.PreparePensMenuItems();

            this.penWidth = 3;
            this.mi3px.Checked = true;

            this.currentColor = Color.Blue;
            this.miBlue.Checked = true;

            this.CurrentTool = MT_Tool.PEN;
            this.miPen.Checked = true;

			// The buffer takes the client size at this moment and is never resized afterwards. It
			// is cleared to white so the canvas starts blank.
			this.im = new Bitmap(this.ClientSize.Width, this.ClientSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			this.imG = Graphics.FromImage(this.im);
			this.imG.Clear(Color.White);

			// The strip lies at the bottom of the client area.
			this.BottomArea = new Rectangle(0, ClientSize.Height - 20, ClientSize.Width, 20);
			// Label font size is 5 when the form is taller than 400 pixels, otherwise 7.
			int s = (Height > 400) ? 5 : 7;
			this.toolFont = new Font(FontFamily.GenericSansSerif, s, FontStyle.Regular);
			this.toolBrush = new SolidBrush(Color.Black);
		}
		#endregion

		#region Event Handlers
		private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Left:
					break;
				case Keys.Right:
					break;
				case Keys.Up:
					break;
				case Keys.Down:
					break;
				case Keys.Space:
					break;
			}
		}
		#endregion

		/// <summary>
		/// Starts an action with the current tool. The pen stamps a dot centered on the point so a
		/// click without movement still leaves a mark: with penWidth 3 and a click at (50,60), the
		/// ellipse fills a 3x3 box starting at (49,59). The color picker takes the color under the
		/// pointer. The sprayer sprays once at once, then the timer repeats until MouseUp.
		/// </summary>
		private void MainForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			switch ( CurrentTool )
			{
				case MT_Tool.PEN:
					this.startX = e.X;
					this.startY = e.Y;
					this.isPainting = true;
					// Every mark goes to both the screen and imG so the picture survives a
					// repaint.
					Graphics g = CreateGraphics();
					System.Drawing.Brush b = new SolidBrush(this.currentColor);
					g.FillEllipse(b, startX-penWidth/2, startY-penWidth/2, penWidth, penWidth);
					this.imG.FillEllipse(b, startX-penWidth/2, startY-penWidth/2, penWidth, penWidth);
					b.Dispose(); g.Dispose();
					break;
				case MT_Tool.COLOR_PICKER:
					this.PickColor(e.X, e.Y);
					break;
				case MT_Tool.SPRAYER:
					this.startX = e.X;
                    this.startY = e.Y;
					g = CreateGraphics();
					SprayerOptionsForm.DrawStep(g, startX, startY);
                    SprayerOptionsForm.DrawStep(imG, startX, startY);
					g.Dispose();
					this.sprayerTimer.Enabled = true;
					break;
			}
		}

		/// <summary>
		/// For the pen, draws a line from the previous point to this one in both targets, then
		/// makes this point the next start, so a stroke is a chain of short segments. For widths of
		/// 7 and above, a filled circle is added at each joint to round it off.
		/// </summary>
		private void MainForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			switch ( CurrentTool )
			{
				case MT_Tool.PEN:
					if ( isPainting )
					{
						endX = e.X;
						endY = e.Y;
						System.Drawing.Brush brushColor = new SolidBrush(this.currentColor);
						if ( paintingPen == null )
						{
							paintingPen = new Pen(this.currentColor, this.penWidth);
						}
						Graphics g = CreateGraphics();
						this.imG.DrawLine(paintingPen, startX, startY, endX, endY);
						g.DrawLine(paintingPen, startX, startY, endX, endY);
						if ( this.penWidth >= 7 )
						{
							g.FillEllipse(brushColor, endX-penWidth/2, endY-penWidth/2, penWidth, penWidth);
							this.imG.FillEllipse(brushColor, endX-penWidth/2, endY-penWidth/2, penWidth, penWidth);
						}
						brushColor.Dispose();
						g.Dispose();
						startX = endX;
						startY = endY;
					}
					break;
				case MT_Tool.COLOR_PICKER:
					this.PickColor(e.X, e.Y);
					break;
				// The sprayer only records the position here; sprayerTimer_Tick does the drawing.
				case MT_Tool.SPRAYER:
					this.startX = e.X;
					this.startY = e.Y;
					break;
			}
		}

		/// <summary>
		/// The pen ends the stroke and releases its Pen. The color picker takes the final color and
		/// repaints only BottomArea so the swatch and label show it. The sprayer stops the timer.
		/// </summary>
		private void MainForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			switch ( CurrentTool )
			{
				case MT_Tool.PEN:
					if ( paintingPen != null )
					{
						paintingPen.Dispose();
					}
					paintingPen = null;
					isPainting = false;
					break;
				case MT_Tool.COLOR_PICKER:
					this.PickColor(e.X, e.Y);
					this.Invalidate(BottomArea);
					break;
				case MT_Tool.SPRAYER:
					this.startX = e.X;
					this.startY = e.Y;
					this.sprayerTimer.Enabled = false;
					break;
			}
		}

		/// <summary>
		/// The color is read from the back buffer, not from the screen. Points outside the buffer
		/// keep the last color.
		/// </summary>
		private void PickColor(int x, int y)
		{
			if ( new Rectangle(0, 0, im.Width, im.Height).Contains(x, y) )
			{
				this.currentColor = im.GetPixel(x, y);
			}
		}

		/// <summary>
		/// While the button is held, sprays one more step at the last recorded position each tick,
		/// so holding still keeps building up paint.
		/// </summary>
		private void sprayerTimer_Tick(object sender, System.EventArgs e)
		{
			Graphics g = CreateGraphics();
			SprayerOptionsForm.DrawStep(g, startX, startY);
			SprayerOptionsForm.DrawStep(imG, startX, startY);
			g.Dispose();
		}

		private void miExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Each width handler uses UnsetWidth to clear all width checks and any active saved pen,
		/// then sets and checks its own width. Color checks are left alone.
		/// </summary>
		private void mi1px_Click(object sender, System.EventArgs e)
		{
			this.UnsetWidth();
			this.penWidth = 1;
			this.mi1px.Checked = true;
		}

		private void mi3px_Click(object sender, System.EventArgs e)
		{
			this.UnsetWidth();
			this.penWidth = 3;
			this.mi3px.Checked = true;
		}

		private void mi5px_Click(object sender, System.EventArgs e)
		{
			this.UnsetWidth();
			this.penWidth = 5;
			this.mi5px.Checked = true;
		}

		private void mi7px_Click(object sender, System.EventArgs e)
		{
			this.UnsetWidth();
			this.penWidth = 7;
			this.mi7px.Checked = true;
		}

		private void mi10px_Click(object sender, System.EventArgs e)
		{
			this.UnsetWidth();
			this.penWidth = 10;
			this.mi10px.Checked = true;
		}

		/// <summary>
		/// Each color handler goes through SetColor, which unchecks every preset color first, then
		/// checks its own item.
		/// </summary>
		private void miWhite_Click(object sender, System.EventArgs e)
		{
			this.SetColor(Color.White);
			this.miWhite.Checked = true;
		}

		private void miBlack_Click(object sender, System.EventArgs e)
		{
			this.SetColor(Color.Black);
			this.miBlack.Checked = true;
		}

		private void miGreen_Click(object sender, System.EventArgs e)
		{
			this.SetColor(Color.Green);
			this.miGreen.Checked = true;
		}

		private void miBlue_Click(object sender, System.EventArgs e)
		{
			this.SetColor(Color.Blue);
			this.miBlue.Checked = true;
		}

		private void miRed_Click(object sender, System.EventArgs e)
		{
			this.SetColor(Color.Red);
			this.miRed.Checked = true;
		}

		private void miYellow_Click(object sender, System.EventArgs e)
		{
			this.SetColor(Color.Yellow);
			this.miYellow.Checked = true;
		}

		private void miBrown_Click(object sender, System.EventArgs e)
		{
			this.SetColor(Color.Brown);
			this.miBrown.Checked = true;
		}

		private void miClear_Click(object sender, System.EventArgs e)
		{
			this.Clear();
		}

		/// <summary>
		/// Forces a full repaint, which copies the back buffer over whatever is on screen.
		/// </summary>
		private void miRedisplay_Click(object sender, System.EventArgs e)
		{
			this.Invalidate();
		}

		/// <summary>
		/// Copies the whole back buffer to the screen, then draws a color swatch of side w in the
		/// bottom-left corner with the tool label beside it. w is Width/60, so a 240-pixel-wide
		/// form gives a 4-pixel swatch. The label sits so its measured height ends one pixel above
		/// the bottom edge.
		/// </summary>
		private void MainForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int w = Width / 60;
			Graphics g = CreateGraphics();
			g.DrawImage(im, 0, 0);
			g.DrawRectangle(new Pen(Color.Black), 0, ClientSize.Height - w - 1, w, w);
			g.FillRectangle(new SolidBrush(currentColor), 0, ClientSize.Height - w, w, w);
			String s = CurrentToolString;
			SizeF sz = g.MeasureString(s, toolFont);
			g.DrawString(s, toolFont, toolBrush, w + 3, ClientSize.Height - sz.Height - 1);
			g.Dispose();
		}

		/// <summary>
		/// Label text for the status strip. For the pen it uses the saved pen's own formatting when
		/// one is active, otherwise the width and color name. For the sprayer it shows the size
		/// held by SprayerOptionsForm.
		/// </summary>
		private string CurrentToolString
		{
			get
			{
				string s;
				switch( CurrentTool )
				{
					case MT_Tool.PEN:
						if ( CustomPen != null )
						{
							s = string.Format("我的画笔:{0}   ", CustomPen);
						}
						else
						{
							s = string.Format("画笔: {0}px, {1} ", this.penWidth, CurrentColorName);
						}
						break;
					case MT_Tool.COLOR_PICKER:
						s = string.Format("颜色拾取器: {0}       ", CurrentColorName);
						break;
					case MT_Tool.SPRAYER:
						s = string.Format("喷枪: {0}px, {1}     ", SprayerOptionsForm.SprayerSize, CurrentColorName);
						break;
					default:
						s = "未知工具        ";
						break;
				}
				return s;
			}
		}

		/// <summary>
		/// Maps the seven preset colors to their menu text and any other color to hex RGB, ignoring
		/// alpha. For example, R=255, G=128, B=0 gives #FF8000.
		/// </summary>
		private string CurrentColorName
		{
			get
			{
				string color;
				if ( this.currentColor == Color.White )
				{
					color = "白色   ";
				}
				else if ( this.currentColor == Color.Black )
				{
					color = "黑色   ";
				}
				else if ( this.currentColor == Color.Green )
				{
					color = "绿色   ";
				}
				else if ( this.currentColor == Color.Blue )
				{
					color = "蓝色  ";
				}
				else if ( this.currentColor == Color.Red )
				{
					color = "红色 ";
				}
				else if ( this.currentColor == Color.Yellow )
				{
					color = "黄色    ";
				}
				else if ( this.currentColor == Color.Brown )
				{
					color = "棕色   ";
				}
				else
				{
					color = string.Format("#{0:X2}{1:X2}{2:X2}", this.currentColor.R, this.currentColor.G, this.currentColor.B);
				}
				return color;
			}
		}

		/// <summary>
		/// Lets the user pick an image file and draws it, optionally shrunk and centered, into both
		/// the back buffer and the screen.
		/// </summary>
		private void miLoadImage_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog fd = new OpenFileDialog();
			fd.Filter = "所有支持的格式              |*.png;*.bmp;*.gif;*.jpg;*.jpeg|" +
				"PNG 文件 (*.png)   |*.png|" +
				"位图文件 (*.bmp)     |*.bmp|" +
				"JPEG 文件 (*.jpg)   |*.jpg|" +
				"GIF 文件(*.gif)    |*.gif";
			if ( fd.ShowDialog() == DialogResult.OK )
			{
				// The canvas is cleared before loading. If loading fails, a transparent bitmap of
				// client size is drawn instead, so the canvas stays blank.
				this.Clear();
				Image fileImage;
				try
				{
					fileImage = new Bitmap(fd.FileName);
				}
				catch ( Exception ex )
				{
					MessageBox.Show("错误信息:          " + ex.Message, 
						"无法载入图像             ", 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Hand, 
						MessageBoxDefaultButton.Button1);
					fileImage = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
				}
				int dx = 0;
				int dy = 0;
				int width = fileImage.Width;
				int height = fileImage.Height;
				// Scale factor that fits the image into the buffer: first fit the width, then
				// shrink further if the scaled height still overflows. For a 480x640 image and a
				// 240x268 buffer: 240/480 = 0.5, then 640*0.5 = 320 > 268, so the factor becomes
				// 0.5*268/320 = 0.41875, giving 201x268.
				double coefficient = 1.0;
				if ( fileImage.Width > im.Width )
				{
					coefficient = (double)im.Width/fileImage.Width;
				}
				if ( fileImage.Height * coefficient > im.Height )
				{
					coefficient *= (double)im.Height/(fileImage.Height * coefficient);
				}
				// The user is asked only when the image is larger than the client area. Answering
				// No keeps the full size, so any oversized dimension starts at 0 and is clipped by
				// the buffer.
				if ( fileImage.Height > this.ClientSize.Height || fileImage.Width > this.ClientSize.Width )
				{
					DialogResult res = MessageBox.Show("图像尺寸超过屏幕尺寸." + 
						"                    \n你想要调整图像尺寸到适合屏幕尺寸吗?" + 
						"                        \n" + string.Format("{0}x{1} -> {2}x{3}", width, height, (int)(width*coefficient), (int)(height*coefficient)),
						"图像尺寸      ",
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					if ( res == DialogResult.Yes )
					{
						width = (int)(width*coefficient);
						height = (int)(height*coefficient);
					}
				}					
				// Centers along each axis where the drawn size is smaller than the buffer. The
				// 201x268 example gets dx = (240-201)/2 = 19 and dy = 0.
				if ( width < im.Width )
				{
					dx = (im.Width - width) / 2;
				}
				if ( height < im.Height )
				{
					dy = (im.Height - height) / 2;
				}
				Graphics g = CreateGraphics();
				// The source rectangle is the whole image, so DrawImage scales it into the target
				// rectangle.
				imG.DrawImage(fileImage, new Rectangle(dx, dy, width, height), new Rectangle(0, 0, fileImage.Width, fileImage.Height), GraphicsUnit.Pixel);
				g.DrawImage(fileImage, new Rectangle(dx, dy, width, height), new Rectangle(0, 0, fileImage.Width, fileImage.Height), GraphicsUnit.Pixel);
				g.Dispose();
				fileImage.Dispose();
			}
		}

		private void miSaveImage_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "PNG 文件 (*.png)   |*.png|" +
				"位图文件 (*.bmp)     |*.bmp|" +
				"JPEG 文件 (*.jpg)   |*.jpg|" +
				"GIF 文件 (*.gif)   |*.gif";
			// SaveFilter is kept in the pen list, so it persists between runs. Filter indexes are
			// 1-based.
			sfd.FilterIndex = this.PenList.SaveFilter;
			if ( sfd.ShowDialog() == DialogResult.OK )
			{
				string fileExt = System.IO.Path.GetExtension(sfd.FileName).ToLower();
				System.Drawing.Imaging.ImageFormat format;
				// The format comes from the typed extension, not from the chosen filter. Anything
				// other than .jpg, .png or .gif, including .jpeg, is saved as BMP.
				switch ( fileExt )
				{
					case ".jpg":
						format = System.Drawing.Imaging.ImageFormat.Jpeg;
						break;
					case ".png":
						format = System.Drawing.Imaging.ImageFormat.Png;
						break;
					case ".gif":
						format = System.Drawing.Imaging.ImageFormat.Gif;
						break;
					default:
						format = System.Drawing.Imaging.ImageFormat.Bmp;
						break;
				}
				try
				{
					this.im.Save(sfd.FileName, format);
				}
				catch ( Exception ex )
				{
					// Only an unsupported non-BMP format offers the fallback: the image is saved
					// under the same name with a .bmp extension. SaveFilter is then set to 2, the
					// BMP entry, and saved so later dialogs default to BMP. Any other failure only
					// shows the message.
					if ( ex is NotSupportedException && fileExt != ".bmp" )
					{
						if ( MessageBox.Show("你的Windows Mobile设备似乎不支持选定的图像格式. 你想要另存图像为 BMP 文件吗?                                                        ", "无法载入图像            ", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK )
						{
							this.im.Save(System.IO.Path.ChangeExtension(sfd.FileName, ".bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
							this.PenList.SaveFilter = 2;
							this.PenList.Save();
						}
					}
					else
					{
						MessageBox.Show("错误信息:          " + ex.Message, 
							"无法载入图像            ", 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Hand, 
							MessageBoxDefaultButton.Button1);
					}
				}
				
			}
		}

		private void miAbout_Click(object sender, System.EventArgs e)
		{
			AboutForm aboutForm = new AboutForm();
			aboutForm.ShowDialog();
		}

		/// <summary>
		/// Choosing a width by hand leaves saved-pen mode, so the label falls back to showing width
		/// and color.
		/// </summary>
		private void UnsetWidth()
		{
			this.CustomPen = null;
			UnCheckAllWidths();
		}

		private void UnCheckAllWidths()
		{
			mi1px.Checked = false;
			mi3px.Checked = false;
			mi5px.Checked = false;
			mi7px.Checked = false;
			mi10px.Checked = false;
		}

		/// <summary>
		/// Choosing a color by hand also leaves saved-pen mode.
		/// </summary>
		private void UnsetColor()
		{
			this.CustomPen = null;
			UnCheckAllColors();
		}

		private void UnCheckAllColors()
		{
			miWhite.Checked = false;
			miBlack.Checked = false;
			miRed.Checked = false;
			miGreen.Checked = false;
			miBlue.Checked = false;
			miYellow.Checked = false;
			miBrown.Checked = false;
		}

		/// <summary>
		/// Applies the chosen color through SetColor, which unchecks all preset colors. No preset
		/// is then checked, even if the chosen color equals one.
		/// </summary>
		private void miRgbColor_Click(object sender, System.EventArgs e)
		{
			ColorSelectorForm cs = new ColorSelectorForm(this.currentColor);
			if ( cs.ShowDialog() == DialogResult.OK )
			{
				this.SetColor(cs.Color);
			}
		}

		/// <summary>
		/// Pens are loaded here, and only afterwards is the menu built from them.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			PenList.Load();
			FillPensMenu();
		}

		/// <summary>
		/// Persists the pen list, including SaveFilter, when the window closes.
		/// </summary>
		private void MainForm_Closed(object sender, System.EventArgs e)
		{
			PenList.Save();
		}

		#region CustomPens
		/// <summary>
		/// Подготовка постоянных элементов меню My Pens
		/// </summary>
		private void PreparePensMenuItems()
		{
            miSavePen = new MenuItem();
            miSavePen.Text = "保存当前画笔          ";
			miSavePen.Click += new System.EventHandler(this.miSavePen_Click);
            miPenManager = new MenuItem();
            miPenManager.Text = "管理我的画笔        ";
			miPenManager.Click += new System.EventHandler(this.miPenManager_Click);
            miPenSeparator = new MenuItem();
            miPenSeparator.Text = "-";
            miPensEmpty = new MenuItem();
            miPensEmpty.Text = "<无自定义画笔>        ";
            miPensEmpty.Enabled = false;
		}


		/// <summary>
		/// Наполнение меню миляшными ручками
		/// </summary>
		private void FillPensMenu()
		{
            // Rebuilds the menu from scratch each time. The fixed items from PreparePensMenuItems
            // go first, then either the disabled placeholder or one item per saved pen, in list
            // order.
            miMyPens.MenuItems.Clear();
            miMyPens.MenuItems.Add(miSavePen);
            miMyPens.MenuItems.Add(miPenManager);
            miMyPens.MenuItems.Add(miPenSeparator);
			if ( PenList.Count == 0 )
			{
                miMyPens.MenuItems.Add(miPensEmpty);
			}
			else
			{
				for ( int i = 0; i < PenList.Count; i++ )
				{
					MenuItem mi = new MenuItem();
					mi.Text = this.PenList[i].Name;
					// All pen items share one handler that finds the pen by this text, so the item
					// text is the only link back to its pen.
					mi.Click += new System.EventHandler(this.miCustomPen_Click);
                    miMyPens.MenuItems.Add(mi);
				}
			}
		}


		/// <summary>
		/// Looks up the pen by the clicked item's text, and nothing changes if none matches.
		/// Otherwise it switches to the pen tool and applies the pen's width and color.
		/// </summary>
		private void miCustomPen_Click(object sender, EventArgs e)
		{
			if ( sender is MenuItem )
			{
				MenuItem mi = sender as MenuItem;
				TmtCustomPen p = this.PenList.GetPenByName(mi.Text);
                if (p != null)
                {
                    this.SetTool(MT_Tool.PEN);
                    this.ActivatePen(p);
                }
			}
		}


		/// <summary>
		/// Order matters: UnsetColor and UnsetWidth both set CustomPen to null, so CustomPen is
		/// assigned only after them. All width and color checks stay cleared while a saved pen is
		/// active.
		/// </summary>
		private void ActivatePen(TmtCustomPen aPen)
		{
			this.UnsetColor();
			this.UnsetWidth();
			this.CustomPen = aPen;
			this.penWidth = this.CustomPen.Width;
			this.currentColor = this.CustomPen.Color;
		}


		/// <summary>
		/// Seeds a new pen from the current width and color, with a default name numbered Count+1;
		/// with two pens saved, it is numbered 3. Only on OK is the pen added, saved, shown in the
		/// menu and made active.
		/// </summary>
		private void miSavePen_Click(object sender, EventArgs e)
		{
			TmtCustomPen p = new TmtCustomPen();
			p.Name = "我的画笔#   " + (this.PenList.Count+1).ToString();
			p.Width = this.penWidth;
			p.Color = this.currentColor;
			EditPenForm epf = new EditPenForm(p, this.PenList);
			epf.CheckName = true;
			if ( epf.ShowDialog() == DialogResult.OK )
            {
				this.PenList.Add(p);
				this.PenList.Save();
				this.FillPensMenu();
				this.ActivatePen(p);
			}
		}
		#endregion CustomPens

		/// <summary>
		/// The manager works on PenList directly. On OK the list is saved and the menu rebuilt. An
		/// active saved pen is re-applied from its object if the list still contains it; otherwise
		/// saved-pen mode is dropped.
		/// </summary>
		private void miPenManager_Click(object sender, System.EventArgs e)
		{
			PenManagerForm pf = new PenManagerForm(this.PenList);
			if ( pf.ShowDialog() == DialogResult.OK )
			{
				this.PenList.Save();
				this.FillPensMenu();
				if ( CustomPen != null )
				{
					if ( this.PenList.Contains(CustomPen) )
					{
						this.ActivatePen(CustomPen);
					}
					else
					{
						CustomPen = null;
					}
				}
			}
		}

		#region CurrentTool
		/// <summary>
		/// Updates the tool checks only on an actual change. The sprayer options dialog, however,
		/// opens every time the sprayer is chosen, even if it is already current, and receives the
		/// current color first.
		/// </summary>
		private void SetTool (MT_Tool tool)
		{
			if ( CurrentTool != tool )
			{
				CurrentTool = tool;
				miPen.Checked = (CurrentTool == MT_Tool.PEN);
				miColorPicker.Checked = (CurrentTool == MT_Tool.COLOR_PICKER);
				miSprayer.Checked = (CurrentTool == MT_Tool.SPRAYER);
			}
			if (tool==MT_Tool.SPRAYER)
			{
				SprayerOptionsForm.SprayerColor = this.currentColor;
				SprayerOptionsForm sof = new SprayerOptionsForm();
				sof.ShowDialog();
			}
		}

		private void miPen_Click(object sender, System.EventArgs e)
		{
			this.SetTool(MT_Tool.PEN);
		}

		private void miColorPicker_Click(object sender, System.EventArgs e)
		{
			this.SetTool(MT_Tool.COLOR_PICKER);
		}

		private void miSprayer_Click(object sender, System.EventArgs e)
		{
			SetTool(MT_Tool.SPRAYER);
		}

		/// <summary>
		/// The sprayer keeps its own color in SprayerOptionsForm, so it is updated here only while
		/// the sprayer is current. Otherwise SetTool copies the color when the sprayer is next
		/// chosen.
		/// </summary>
		private void SetColor (Color aColor)
		{
			UnsetColor();
            this.currentColor = aColor;
			if ( CurrentTool == MT_Tool.SPRAYER )
			{
				SprayerOptionsForm.SprayerColor = this.currentColor;
			}
		}
		#endregion CurrentTool

		/// <summary>
		/// Whitens both the back buffer and the screen so they stay in step without a repaint.
		/// </summary>
		private void Clear()
		{
			Graphics g = CreateGraphics();
			imG.Clear(Color.White);
			g.Clear(Color.White);
			g.Dispose();
		}
	}
}
