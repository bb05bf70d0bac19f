using Microsoft.VisualStudio.Shell;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SYCLToolsets
{
    /// <summary>
    /// Tool window that shows an FPGA report in a browser. A link from the report to a source file
    /// opens that file in the editor.
    /// </summary>
    [Guid("e05c8b4f-4e10-40d8-b111-c759e64e9236")]
    public class FPGAReportsWindow : ToolWindowPane
    {
        private readonly WebBrowser browser;

        public FPGAReportsWindow() : base(null)
        {
            this.Caption = Resources.CommonResources.FPGA_REPORTS_WINDOW_CAPTION;
            this.browser = new WebBrowser();
            this.browser.Navigating += Browser_Navigating;
        }

        public override IWin32Window Window
        {
            get { return this.browser; }
        }

        public void Navigate(string reportFile)
        {
            this.browser.Navigate(new Uri(reportFile));
        }

        /// <summary>
        /// Pages of the report stay in the browser; any other local file is a source file.
        /// </summary>
        private void Browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            string path = e.Url.IsFile ? e.Url.LocalPath : null;
            string extension = Path.GetExtension(path ?? "");
            if (path == null || extension.Equals(".html", StringComparison.OrdinalIgnoreCase) || extension.Equals(".htm", StringComparison.OrdinalIgnoreCase))
                return;

            e.Cancel = true;
            if (File.Exists(path))
            {
                VsShellUtilities.OpenDocument(this, path);
            }
            else
            {
                MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.CommonResources.FPGA_REPORTS_NAVIGATION_ERROR_MESSAGE, path),
                                Resources.CommonResources.FPGA_REPORTS_NAVIGATION_ERROR_MESSAGEBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
