namespace SYCLToolsets.ToolOptions
{
    partial class FPGASettingsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxFPGASettings = new System.Windows.Forms.GroupBox();
            this.richTextBoxBoardPackages = new System.Windows.Forms.RichTextBox();
            this.linkLabelPackageDoc = new System.Windows.Forms.LinkLabel();
            this.labelBoardPackages = new System.Windows.Forms.Label();
            this.groupBoxFPGASettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxFPGASettings
            // 
            this.groupBoxFPGASettings.Controls.Add(this.richTextBoxBoardPackages);
            this.groupBoxFPGASettings.Controls.Add(this.linkLabelPackageDoc);
            this.groupBoxFPGASettings.Controls.Add(this.labelBoardPackages);
            this.groupBoxFPGASettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxFPGASettings.Location = new System.Drawing.Point(0, 0);
            this.groupBoxFPGASettings.Name = "groupBoxFPGASettings";
            this.groupBoxFPGASettings.Size = new System.Drawing.Size(437, 348);
            this.groupBoxFPGASettings.TabIndex = 0;
            this.groupBoxFPGASettings.TabStop = false;
            this.groupBoxFPGASettings.Text = "FPGA Settings";
            // 
            // richTextBoxBoardPackages
            // 
            this.richTextBoxBoardPackages.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.richTextBoxBoardPackages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxBoardPackages.Location = new System.Drawing.Point(3, 29);
            this.richTextBoxBoardPackages.Name = "richTextBoxBoardPackages";
            this.richTextBoxBoardPackages.ReadOnly = true;
            this.richTextBoxBoardPackages.Size = new System.Drawing.Size(431, 303);
            this.richTextBoxBoardPackages.TabIndex = 2;
            this.richTextBoxBoardPackages.Text = "";
            // 
            // linkLabelPackageDoc
            // 
            this.linkLabelPackageDoc.AutoSize = true;
            this.linkLabelPackageDoc.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.linkLabelPackageDoc.Location = new System.Drawing.Point(3, 332);
            this.linkLabelPackageDoc.Name = "linkLabelPackageDoc";
            this.linkLabelPackageDoc.Size = new System.Drawing.Size(189, 13);
            this.linkLabelPackageDoc.TabIndex = 1;
            this.linkLabelPackageDoc.TabStop = true;
            this.linkLabelPackageDoc.Text = "Documentation about board packages";
            this.linkLabelPackageDoc.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelPackageDoc_LinkClicked);
            // 
            // labelBoardPackages
            // 
            this.labelBoardPackages.AutoSize = true;
            this.labelBoardPackages.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelBoardPackages.Location = new System.Drawing.Point(3, 16);
            this.labelBoardPackages.Name = "labelBoardPackages";
            this.labelBoardPackages.Size = new System.Drawing.Size(88, 13);
            this.labelBoardPackages.TabIndex = 0;
            this.labelBoardPackages.Text = "Board packages:";
            // 
            // FPGASettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxFPGASettings);
            this.Name = "FPGASettingsControl";
            this.Size = new System.Drawing.Size(437, 348);
            this.groupBoxFPGASettings.ResumeLayout(false);
            this.groupBoxFPGASettings.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxFPGASettings;
        private System.Windows.Forms.Label labelBoardPackages;
        private System.Windows.Forms.LinkLabel linkLabelPackageDoc;
        private System.Windows.Forms.RichTextBox richTextBoxBoardPackages;
    }
}
