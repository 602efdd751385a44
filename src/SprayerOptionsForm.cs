/*
 * Keeps sprayer settings in static fields shared by every instance, so a later dialog starts from
 * the last accepted size and DrawStep reads them with no form open. The dialog loads the size into
 * its up-down box when constructed and copies it back in the Closing handler.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace SymeTro
{
    /// <summary>
    /// Sprayer options. The size is kept only when the dialog closes with OK.
    /// </summary>
    public class SprayerOptionsForm : Form
    {
        #region 字段/属性/方法
        //喷枪颜色
        public static Color SprayerColor;
        //喷枪尺寸, 喷点所在圆的直径
        public static Int32 SprayerSize = 10;

        /// <summary>
        /// One shared generator for every step; creating one per call could repeat the same
        /// time-based seed for calls close together.
        /// </summary>
        private static Random FRandom = new Random();

        public SprayerOptionsForm()
        {
            this.InitializeComponent();

            this.eSize.Value = SprayerSize;
        }

        /// <summary>
        /// Sprays SprayerSize dots of SprayerColor at random points within the circle of diameter
        /// SprayerSize around (x, y).
        /// </summary>
        public static void DrawStep(Graphics g, int x, int y)
        {
            // Integer halving: size 20 gives r = 10; size 1 gives r = 0, so every dot lands on (x,
            // y).
            int r = SprayerSize / 2;
            Brush b = new SolidBrush(SprayerColor);
            for (int i = 0; i < SprayerSize; i++)
            {
                // Next's upper bound is exclusive, so r + 1 lets offsets reach +r; with r = 10
                // each offset runs -10..10.
                int dx = FRandom.Next(-r, r + 1);
                int dy = FRandom.Next(-r, r + 1);
                // Points in the square's corners are dropped, not redrawn, so a step draws at most
                // SprayerSize dots; offset (8, 8) gives 128 > 100 and is skipped.
                if (dx * dx + dy * dy <= r * r)
                {
                    g.FillRectangle(b, x + dx, y + dy, 1, 1);
                }
            }
            b.Dispose();
        }

        private void SprayerOptionsForm_Closing(Object sender, CancelEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                // The up-down range of 1..50 bounds the size, so the decimal-to-int cast cannot
                // overflow.
                SprayerSize = (Int32)this.eSize.Value;
            }
        }
        #endregion

        #region ICL代码
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown eSize;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bOK;

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.eSize = new System.Windows.Forms.NumericUpDown();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 16);
            this.label1.Text = "喷枪尺寸    ";
            // 
            // eSize
            // 
            this.eSize.Location = new System.Drawing.Point(3, 19);
            this.eSize.Maximum = new System.Decimal(new int[] {
            50,
            0,
            0,
            0});
            this.eSize.Minimum = new System.Decimal(new int[] {
            1,
            0,
            0,
            0});
            this.eSize.Name = "eSize";
            this.eSize.Size = new System.Drawing.Size(71, 22);
            this.eSize.TabIndex = 1;
            // 
            // bCancel
            // 
            this.bCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(165, 242);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(72, 23);
            this.bCancel.TabIndex = 2;
            this.bCancel.Text = "取消    ";
            // 
            // bOK
            // 
            this.bOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(87, 242);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(72, 23);
            this.bOK.TabIndex = 3;
            this.bOK.Text = "OK";
            // 
            // SprayerOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.eSize);
            this.Controls.Add(this.label1);
            this.Name = "SprayerOptionsForm";
            this.Text = "喷枪     ";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SprayerOptionsForm_Closing);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
