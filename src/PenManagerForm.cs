/*
 * A dialog that works directly on the pen list passed in, so edits and removals reach the caller's
 * list at once, with no cancel path. Each button handler acts on the selected entry, does nothing
 * when none is selected, and rebuilds the list box from the collection afterwards.
 */
using System;
using System.Windows.Forms;

namespace SymeTro
{
    /// <summary>
    /// Lists the pens of the given list, edits the selected one in place and removes it.
    /// </summary>
    public class PenManagerForm : Form
    {
        #region 字段/属性/方法
        //相关的画笔集合
        private TmtCustomPenList FPenList;

        public PenManagerForm(TmtCustomPenList aPenList)
        {
            this.FPenList = aPenList;
            this.InitializeComponent();

            this.FillList();
        }

        private void FillList()
        {
            // Clearing first keeps entries from doubling; the items are the pen objects
            // themselves, so the text shown comes from each pen's ToString.
            this.lbPens.Items.Clear();
            foreach (TmtCustomPen p in this.FPenList)
            {
                this.lbPens.Items.Add(p);
            }
        }

        private void bEdit_Click(Object sender, EventArgs e)
        {
            TmtCustomPen p = this.lbPens.SelectedItem as TmtCustomPen;
            if (p != null)
            {
                // The editor also gets the list; refilling afterwards shows whatever it changed on
                // the selected pen.
                new EditPenForm(p, this.FPenList).ShowDialog();
                this.FillList();
            }
        }

        private void bRemove_Click(Object sender, EventArgs e)
        {
            TmtCustomPen p = this.lbPens.SelectedItem as TmtCustomPen;
            if (p != null)
            {
                // Removal from the shared list is immediate, and pressing OK afterwards does not
                // undo it.
                this.FPenList.Remove(p);
                this.FillList();
            }
        }
        #endregion

        #region ICL代码
        private System.Windows.Forms.ListBox lbPens;
        private System.Windows.Forms.Button bEdit;
        private System.Windows.Forms.Button bRemove;
        private System.Windows.Forms.Button bOK;

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.lbPens = new System.Windows.Forms.ListBox();
            this.bEdit = new System.Windows.Forms.Button();
            this.bRemove = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbPens
            // 
            this.lbPens.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lbPens.Location = new System.Drawing.Point(3, 3);
            this.lbPens.Name = "lbPens";
            this.lbPens.Size = new System.Drawing.Size(234, 207);
            this.lbPens.TabIndex = 1;
            // 
            // bEdit
            // 
            this.bEdit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.bEdit.Location = new System.Drawing.Point(3, 216);
            this.bEdit.Name = "bEdit";
            this.bEdit.Size = new System.Drawing.Size(72, 23);
            this.bEdit.TabIndex = 2;
            this.bEdit.Text = "编辑    ";
            this.bEdit.Click += new System.EventHandler(this.bEdit_Click);
            // 
            // bRemove
            // 
            this.bRemove.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.bRemove.Location = new System.Drawing.Point(81, 216);
            this.bRemove.Name = "bRemove";
            this.bRemove.Size = new System.Drawing.Size(72, 23);
            this.bRemove.TabIndex = 3;
            this.bRemove.Text = "删除    ";
            this.bRemove.Click += new System.EventHandler(this.bRemove_Click);
            // 
            // bOK
            // 
            this.bOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(165, 242);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(72, 23);
            this.bOK.TabIndex = 4;
            this.bOK.Text = "OK";
            // 
            // PenManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.bRemove);
            this.Controls.Add(this.bEdit);
            this.Controls.Add(this.lbPens);
            this.Name = "PenManagerForm";
            this.Text = "管理我的画笔        ";
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
