/*
 * Shows board package text in a read-only box and opens a fixed documentation address when the
 * link is clicked. The owning page supplies the text through SetBoardPackagesText; the control
 * itself reads it from nowhere else.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SYCLToolsets.ToolOptions
{
    public partial class FPGASettingsControl : UserControl
    {
        private static string BoardPackageDocumentationLink = "https://docs.example/oneAPIProgrammingGuide_8.pdf";

        public FPGASettingsPage Page { get; set; }

        private static bool isInitialized
        {
            get;
            set;
        }

        public FPGASettingsControl(FPGASettingsPage page)
        {
            Page = page;
            InitializeComponent();
        }

        private void LinkLabelPackageDoc_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(BoardPackageDocumentationLink));
        }

        public void SetBoardPackagesText(String boardPackages)
        {
            // Null or empty input keeps the earlier text rather than clearing the box.
            if (String.IsNullOrEmpty(boardPackages))
                return;

            this.richTextBoxBoardPackages.Text = boardPackages;
        }
    }
}
