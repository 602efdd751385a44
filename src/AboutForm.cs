/*
 * Builds the controls first and only then fills the label, since lName is null until
 * InitializeComponent creates it; the OK button closes the dialog with DialogResult.OK.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace SymeTro
{
    /// <summary>
    /// Shows the program's name and version as the assembly states them.
    /// </summary>
    public class AboutForm : Form
    {
        #region 字段/属性/方法
        public AboutForm()
        {
            this.InitializeComponent();

            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            // A newline char joins name and version, giving two lines that
            // AboutShowsTheAssemblyNameAndVersion compares exactly.
            this.lName.Text = name.Name + '\n' + name.Version;
        }
        #endregion

        #region ICL代码
        private System.Windows.Forms.Label lName;
        private System.Windows.Forms.Button bOK;

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.lName = new System.Windows.Forms.Label();
            this.bOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lName
            // 
            this.lName.Location = new System.Drawing.Point(3, 3);
            this.lName.Name = "lName";
            this.lName.Size = new System.Drawing.Size(234, 40);
            // 
            // bOK
            // 
            this.bOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(165, 242);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(72, 23);
            this.bOK.TabIndex = 1;
            this.bOK.Text = "OK";
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.lName);
            this.Name = "AboutForm";
            this.Text = "关于   ";
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
