namespace SYCLToolsets.ToolOptions
{
    partial class CompilerSelectionControl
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.panel = new System.Windows.Forms.Panel();
            this.lblDefaultOpts = new System.Windows.Forms.Label();
            this.txtDefaultOpts = new System.Windows.Forms.TextBox();
            this.lblEnvironment = new System.Windows.Forms.Label();
            this.txtEnvironment = new System.Windows.Forms.TextBox();
            this.btnEnv = new System.Windows.Forms.Button();
            this.txtCTInfo = new System.Windows.Forms.TextBox();
            this.lblCTInfo = new System.Windows.Forms.Label();
            this.dataGridView = new SYCLToolsets.ToolOptions.DataGridViewEx();
            this.btnResetToDefault = new System.Windows.Forms.Button();
            this.labelNoCT = new System.Windows.Forms.Label();
            this.txtEnvToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox.SuspendLayout();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox
            // 
            this.groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox.Controls.Add(this.panel);
            this.groupBox.Controls.Add(this.btnResetToDefault);
            this.groupBox.Location = new System.Drawing.Point(3, 3);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(392, 470);
            this.groupBox.TabIndex = 0;
            this.groupBox.TabStop = false;
            this.groupBox.Text = "Compiler Selection";
            // 
            // panel
            // 
            this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel.Controls.Add(this.lblDefaultOpts);
            this.panel.Controls.Add(this.txtDefaultOpts);
            this.panel.Controls.Add(this.lblEnvironment);
            this.panel.Controls.Add(this.txtEnvironment);
            this.panel.Controls.Add(this.btnEnv);
            this.panel.Controls.Add(this.txtCTInfo);
            this.panel.Controls.Add(this.lblCTInfo);
            this.panel.Controls.Add(this.dataGridView);
            this.panel.Location = new System.Drawing.Point(6, 19);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(380, 255);
            this.panel.TabIndex = 10;
            // 
            // lblDefaultOpts
            // 
            this.lblDefaultOpts.AutoSize = true;
            this.lblDefaultOpts.Location = new System.Drawing.Point(4, 144);
            this.lblDefaultOpts.Name = "lblDefaultOpts";
            this.lblDefaultOpts.Size = new System.Drawing.Size(83, 13);
            this.lblDefaultOpts.TabIndex = 2;
            this.lblDefaultOpts.Text = "Default Options:";
            // 
            // txtDefaultOpts
            // 
            this.txtDefaultOpts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDefaultOpts.Location = new System.Drawing.Point(93, 141);
            this.txtDefaultOpts.Name = "txtDefaultOpts";
            this.txtDefaultOpts.Size = new System.Drawing.Size(287, 20);
            this.txtDefaultOpts.TabIndex = 3;
            // 
            // lblEnvironment
            // 
            this.lblEnvironment.AutoSize = true;
            this.lblEnvironment.Location = new System.Drawing.Point(4, 171);
            this.lblEnvironment.Name = "lblEnvironment";
            this.lblEnvironment.Size = new System.Drawing.Size(69, 13);
            this.lblEnvironment.TabIndex = 4;
            this.lblEnvironment.Text = "Environment:";
            // 
            // txtEnvironment
            // 
            this.txtEnvironment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEnvironment.Location = new System.Drawing.Point(93, 171);
            this.txtEnvironment.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this.txtEnvironment.Name = "txtEnvironment";
            this.txtEnvironment.Size = new System.Drawing.Size(258, 20);
            this.txtEnvironment.TabIndex = 5;
            this.txtEnvironment.TextChanged += new System.EventHandler(this.txtEnvironment_TextChanged);
            // 
            // btnEnv
            // 
            this.btnEnv.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEnv.AutoSize = true;
            this.btnEnv.Location = new System.Drawing.Point(354, 171);
            this.btnEnv.Name = "btnEnv";
            this.btnEnv.Size = new System.Drawing.Size(26, 23);
            this.btnEnv.TabIndex = 6;
            this.btnEnv.Text = "...";
            this.btnEnv.UseVisualStyleBackColor = true;
            this.btnEnv.Click += new System.EventHandler(this.btnEnv_Click);
            // 
            // txtCTInfo
            // 
            this.txtCTInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCTInfo.Location = new System.Drawing.Point(7, 217);
            this.txtCTInfo.Multiline = true;
            this.txtCTInfo.Name = "txtCTInfo";
            this.txtCTInfo.ReadOnly = true;
            this.txtCTInfo.Size = new System.Drawing.Size(373, 34);
            this.txtCTInfo.TabIndex = 8;
            // 
            // lblCTInfo
            // 
            this.lblCTInfo.AutoSize = true;
            this.lblCTInfo.Location = new System.Drawing.Point(4, 198);
            this.lblCTInfo.Name = "lblCTInfo";
            this.lblCTInfo.Size = new System.Drawing.Size(105, 13);
            this.lblCTInfo.TabIndex = 7;
            this.lblCTInfo.Text = "Compiler Information:";
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView.CausesValidation = false;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Desktop;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView.GridColor = System.Drawing.SystemColors.MenuBar;
            this.dataGridView.Location = new System.Drawing.Point(0, 4);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowTemplate.Height = 28;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowCellErrors = false;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.ShowRowErrors = false;
            this.dataGridView.Size = new System.Drawing.Size(380, 125);
            this.dataGridView.TabIndex = 1;
            // 
            // btnResetToDefault
            // 
            this.btnResetToDefault.Location = new System.Drawing.Point(13, 275);
            this.btnResetToDefault.Name = "btnResetToDefault";
            this.btnResetToDefault.Size = new System.Drawing.Size(75, 23);
            this.btnResetToDefault.TabIndex = 9;
            this.btnResetToDefault.Text = "Reset All";
            this.btnResetToDefault.UseVisualStyleBackColor = true;
            this.btnResetToDefault.Click += new System.EventHandler(this.btnResetToDef_Click);
            // 
            // labelNoCT
            // 
            this.labelNoCT.AutoSize = true;
            this.labelNoCT.Location = new System.Drawing.Point(90, 115);
            this.labelNoCT.Name = "labelNoCT";
            this.labelNoCT.Size = new System.Drawing.Size(178, 13);
            this.labelNoCT.TabIndex = 0;
            this.labelNoCT.Text = "There are no Intel Compiler installed.";
            this.labelNoCT.Visible = false;
            // 
            // CompilerSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelNoCT);
            this.Controls.Add(this.groupBox);
            this.Name = "CompilerSelectionControl";
            this.Size = new System.Drawing.Size(398, 365);
            this.Load += new System.EventHandler(this.CompilerSelectionControl_Load);
            this.groupBox.ResumeLayout(false);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.TextBox txtCTInfo;
        private System.Windows.Forms.Label lblCTInfo;
        private System.Windows.Forms.Label lblDefaultOpts;
        private System.Windows.Forms.TextBox txtDefaultOpts;
        private System.Windows.Forms.Label lblEnvironment;
        private System.Windows.Forms.TextBox txtEnvironment;
        private System.Windows.Forms.Label labelNoCT;
        private System.Windows.Forms.Button btnResetToDefault;
        private DataGridViewEx dataGridView;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Button btnEnv;
        private System.Windows.Forms.ToolTip txtEnvToolTip;
    }
}
