/*
 * Hosts a WPF user control inside a Visual Studio tool window and points its embedded browser at a
 * URL. The window creates the control in its constructor, and Navigate casts Content back to that
 * control to reach htmlBrowser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;

namespace Intel.CommonTools
{
    /// <summary>
    /// Interaction logic for CodeCovReportControl.xaml
    /// </summary>
    public partial class CodeCovReportControl : UserControl
    {
        public CodeCovReportControl()
        {
            this.InitializeComponent();
        }
    }

    [Guid("35A9291D-DBA8-437B-A941-17D2E7308F40")]
    public class CodeCovReportWindow: ToolWindowPane
    {
        public CodeCovReportWindow():base(null)
        {
            this.Content = new CodeCovReportControl();
        }

        public void Navigate(string url)
        {
            this.Caption = url;
            // A relative or malformed string throws UriFormatException here, after the caption has
            // already been changed.
            Uri uri = new Uri(url);
            (this.Content as CodeCovReportControl).htmlBrowser.Navigate(uri);
        }
    }
}
