using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Intel.Misc.Utilities.Cpp;

namespace Intel.Cpp
{
    /// <summary>
    /// Asks, before the selected files change compiler, which platform toolset the project takes
    /// and whether only the active configuration changes. Commands 11 and 40971 move the files to
    /// an Intel toolset, 12 and 40972 back to Visual C++.
    /// </summary>
    internal class UseIntelCppFileDialog : Form
    {
        private ComboBox comboToolset;
        private RadioButton radioActive;
        private RadioButton radioAll;
        private Button okBtn;
        private Button cancelBtn;

        /// <param name="activePlatformName">Platform of the active configuration, e.g. "x64".</param>
        /// <param name="platformNames">Platforms of the project's configurations.</param>
        /// <param name="cmdId">The file command: 11 or 40971 to Intel, 12 or 40972 to Visual C++.</param>
        public UseIntelCppFileDialog(string activePlatformName, Collection<string> platformNames, int cmdId)
        {
            // Any command other than 11 or 40971, including an unexpected one, is treated as a
            // move to Visual C++.
            bool toIntel = cmdId == 11 || cmdId == 40971;
            InitializeComponent();
            this.Text = toIntel ? Resources.Resources.IDS_CMPL_CONVERSION_TO_INTEL_TITLE : Resources.Resources.IDS_CMPL_CONVERSION_TO_MSVC_TITLE;
            // These texts are set here because InitializeComponent leaves both radio buttons
            // without text.
            this.radioActive.Text = "Active configuration only (" + activePlatformName + ")";
            this.radioAll.Text = "All configurations (" + string.Join(", ", platformNames) + ")";
            // Intel: the valid Intel toolsets of the active platform, newest first.
            this.comboToolset.Items.AddRange(toIntel
                ? Toolsets.IntelIcxToolsetsMap.Values.Reverse().Where(toolset => Toolsets.ToolsetIsValid(toolset, activePlatformName, false)).ToArray()
                : new object[] { Toolsets.DefaultVCPlatformToolset });
            // With no valid Intel toolset for the active platform the list is empty, nothing is
            // selected and OK stays disabled, so the dialog can only be cancelled.
            if (this.comboToolset.Items.Count > 0)
                this.comboToolset.SelectedIndex = 0;
            this.okBtn.Enabled = this.comboToolset.Items.Count > 0;
        }

        public bool IsActiveConfigurationOnly
        {
            get { return this.radioActive.Checked; }
        }

        public string SelectedToolsetName
        {
            // Null while nothing is selected, which is always the case when the list is empty.
            get { return this.comboToolset.SelectedItem as string; }
        }

        private void InitializeComponent()
        {
            Label lblToolset = new Label();
            this.comboToolset = new ComboBox();
            this.radioActive = new RadioButton();
            this.radioAll = new RadioButton();
            this.okBtn = new Button();
            this.cancelBtn = new Button();
            this.SuspendLayout();
            lblToolset.AutoSize = true;
            lblToolset.Location = new System.Drawing.Point(12, 15);
            lblToolset.Text = "Platform toolset:";
            this.comboToolset.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboToolset.Location = new System.Drawing.Point(120, 12);
            this.comboToolset.Size = new System.Drawing.Size(260, 21);
            this.radioActive.AutoSize = true;
            this.radioActive.Checked = true;
            this.radioActive.Location = new System.Drawing.Point(12, 45);
            this.radioAll.AutoSize = true;
            this.radioAll.Location = new System.Drawing.Point(12, 70);
            this.okBtn.DialogResult = DialogResult.OK;
            this.okBtn.Location = new System.Drawing.Point(224, 100);
            this.okBtn.Text = "OK";
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(305, 100);
            this.cancelBtn.Text = "Cancel";
            this.AcceptButton = this.okBtn;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(392, 135);
            this.Controls.AddRange(new Control[] { lblToolset, this.comboToolset, this.radioActive, this.radioAll, this.okBtn, this.cancelBtn });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
