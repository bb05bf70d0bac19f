/*
 * Modal dialog for editing environment variables as multiline text. Its OK and Cancel buttons
 * close it with the matching DialogResult, and the caller reads the edited text through Variables.
 */
using System.Windows.Forms;

namespace SYCLToolsets.ToolOptions.Pages
{
    /// <summary>
    /// Summary description for EnvironmentEditor.
    /// </summary>
    public class EnvironmentEditor : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Multiline with AcceptsReturn set, so Enter adds a new line instead of pressing OK; word
        /// wrap is off and both scroll bars are shown.
        /// </summary>
        private System.Windows.Forms.TextBox txtBoxVariables;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button cancelBtn;

        public EnvironmentEditor()
        {
            InitializeComponent();

        }

        public string Variables
        {
            get { return txtBoxVariables.Text; }
            // Moves the caret to the start with an empty selection, so the box does not open with
            // its text selected.
            set
            {
                txtBoxVariables.Text = value;
                txtBoxVariables.SelectionStart = 0;
                txtBoxVariables.SelectionLength = 0;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtBoxVariables = new System.Windows.Forms.TextBox();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtBoxVariables
            // 
            this.txtBoxVariables.AcceptsReturn = true;
            this.txtBoxVariables.Location = new System.Drawing.Point(18, 15);
            this.txtBoxVariables.Margin = new System.Windows.Forms.Padding(5);
            this.txtBoxVariables.Multiline = true;
            this.txtBoxVariables.Name = "txtBoxVariables";
            this.txtBoxVariables.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtBoxVariables.Size = new System.Drawing.Size(644, 238);
            this.txtBoxVariables.TabIndex = 0;
            this.txtBoxVariables.WordWrap = false;
            // 
            // okBtn
            // 
            this.okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okBtn.Location = new System.Drawing.Point(423, 290);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(112, 35);
            this.okBtn.TabIndex = 1;
            this.okBtn.Text = "Ok";
            this.okBtn.UseVisualStyleBackColor = true;
            // 
            // cancelBtn
            // 
            this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(541, 290);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(112, 35);
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // EnvironmentEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(688, 336);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.txtBoxVariables);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(514, 56);
            this.Name = "EnvironmentEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Environment";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
