/*
 * A modal editor for one TmtCustomPen's name, width and color. The constructor copies the pen's
 * fields into the controls, and the color button opens ColorSelectorForm seeded with the current
 * swatch. Only when the form closes with OK does the Closing handler run an optional
 * duplicate-name check against the list, then write the control values back into the pen. Closing
 * with Cancel leaves the pen untouched.
 */
using System;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace SymeTro
{
    public class EditPenForm : Form
    {
        #region 字段/属性/方法
        //当前编辑的画笔
        private TmtCustomPen FPen;
        //相关的画笔集合
        private TmtCustomPenList FPenList;
        //是否要检查名称是否已经存在
        public Boolean CheckName;

        /// <summary>
        /// 创建编辑画笔的Form
        /// </summary>
        /// <param name="aPen">当前编辑的画笔</param>
        /// <param name="aPenList">相关的画笔集合</param>
        public EditPenForm(TmtCustomPen aPen, TmtCustomPenList aPenList)
        {
            // Both references are kept; the pen is changed in place on OK, and the list is only
            // searched.
            this.FPen = aPen;
            this.FPenList = aPenList;
            this.InitializeComponent();

            this.eName.Text = this.FPen.Name;
            // The pen's width must lie in eWidth's 1..16 range, because NumericUpDown throws
            // ArgumentOutOfRangeException for values outside it.
            this.eWidth.Value = this.FPen.Width;
            this.pColor.BackColor = this.FPen.Color;
        }

        private void bSelectColor_Click(Object sender, EventArgs e)
        {
            ColorSelectorForm f = new ColorSelectorForm(this.pColor.BackColor);
            // The swatch changes only when the picker returns OK; the pen itself waits until this
            // form closes with OK.
            if (f.ShowDialog() == DialogResult.OK)
            {
                this.pColor.BackColor = f.Color;
            }
            f.Dispose();
        }

        private void EditPenForm_Closing(Object sender, CancelEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                // When the caller has set CheckName, any pen in the list whose name exactly
                // matches the typed text (case-sensitive) blocks the close. Setting e.Cancel keeps
                // the form open so the user can rename.
                if (this.CheckName && this.FPenList.GetPenByName(this.eName.Text) != null)
                {
                    MessageBox.Show("该画笔名称已经存在!                       ", "错误   ", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    e.Cancel = true;
                    return;
                }
                // This is reached only on OK with an accepted name, so all three fields are
                // written together.
                this.FPen.Name = this.eName.Text;
                // With no decimal places configured, the control holds whole numbers, so the cast
                // loses nothing.
                this.FPen.Width = (Int32)this.eWidth.Value;
                this.FPen.Color = this.pColor.BackColor;
            }
        }
        #endregion

        #region ICL代码
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox eName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown eWidth;
        private System.Windows.Forms.Panel pColor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button bSelectColor;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.MainMenu mainMenu1;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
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
            this.label1 = new System.Windows.Forms.Label();
            this.eName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.eWidth = new System.Windows.Forms.NumericUpDown();
            this.pColor = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.bSelectColor = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 16);
            this.label1.Text = "画笔名称    ";
            // 
            // eName
            // 
            this.eName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.eName.Location = new System.Drawing.Point(3, 19);
            this.eName.Name = "eName";
            this.eName.Size = new System.Drawing.Size(234, 21);
            this.eName.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 53);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 16);
            this.label2.Text = "画笔宽度     ";
            // 
            // eWidth
            // 
            this.eWidth.Location = new System.Drawing.Point(3, 72);
            this.eWidth.Maximum = new System.Decimal(new int[] {
            16,
            0,
            0,
            0});
            this.eWidth.Minimum = new System.Decimal(new int[] {
            1,
            0,
            0,
            0});
            this.eWidth.Name = "eWidth";
            this.eWidth.Size = new System.Drawing.Size(71, 22);
            this.eWidth.TabIndex = 4;
            this.eWidth.Value = new System.Decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // pColor
            // 
            this.pColor.Location = new System.Drawing.Point(3, 126);
            this.pColor.Name = "pColor";
            this.pColor.Size = new System.Drawing.Size(57, 31);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 107);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 16);
            this.label3.Text = "画笔颜色     ";
            // 
            // bSelectColor
            // 
            this.bSelectColor.Location = new System.Drawing.Point(66, 126);
            this.bSelectColor.Name = "bSelectColor";
            this.bSelectColor.Size = new System.Drawing.Size(90, 23);
            this.bSelectColor.TabIndex = 8;
            this.bSelectColor.Text = "选择颜色        ";
            this.bSelectColor.Click += new System.EventHandler(this.bSelectColor_Click);
            // 
            // bCancel
            // 
            this.bCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(165, 242);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(72, 23);
            this.bCancel.TabIndex = 9;
            this.bCancel.Text = "取消    ";
            // 
            // bOK
            // 
            this.bOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(87, 242);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(72, 23);
            this.bOK.TabIndex = 10;
            this.bOK.Text = "OK";
            // 
            // EditPenForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bSelectColor);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pColor);
            this.Controls.Add(this.eWidth);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.eName);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.Name = "EditPenForm";
            this.Text = "我的画笔  ";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.EditPenForm_Closing);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
