using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Task = System.Threading.Tasks.Task;

namespace SYCLToolsets
{
    /// <summary>
    /// The Tools menu command "FPGA Reports...": it opens an FPGA report (report.html) in an
    /// FPGA Reports window of its own.
    /// </summary>
    internal sealed class FPGAReportsCommand
    {
        /// <summary>
        /// Command ID and command set, as in Menus.vsct.
        /// </summary>
        public const int CommandId = 0x0100;
        public static readonly Guid CommandSet = new Guid("ddafd2b9-63ac-45f2-a52e-d359f7105a07");

        private readonly AsyncPackage package;

        private FPGAReportsCommand(AsyncPackage package, OleMenuCommandService commandService)
        {
            this.package = package;
            commandService.AddCommand(new MenuCommand(this.Execute, new CommandID(CommandSet, CommandId)));
        }

        /// <summary>
        /// Adds the command to the package's menu command service.
        /// </summary>
        public static async Task InitializeAsync(AsyncPackage package)
        {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync(package.DisposalToken);
            if (await package.GetServiceAsync(typeof(IMenuCommandService)) is OleMenuCommandService commandService)
            {
                new FPGAReportsCommand(package, commandService);
            }
        }

        private void Execute(object sender, EventArgs e)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            using (var dialog = new OpenFileDialog { Filter = "FPGA reports (report.html)|report.html|HTML files (*.html)|*.html" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                // Each report gets a window of its own: the first instance ID without a window.
                int id = 0;
                while (this.package.FindToolWindow(typeof(FPGAReportsWindow), id, false) != null)
                    id++;
                var window = this.package.FindToolWindow(typeof(FPGAReportsWindow), id, true) as FPGAReportsWindow;
                if (window?.Frame == null)
                    throw new NotSupportedException(Resources.CommonResources.FPGA_REPORTS_CANNOT_CREATE_WINDOW);

                window.Navigate(dialog.FileName);
                ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
            }
        }
    }
}
