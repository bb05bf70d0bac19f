using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using EnvDTE;
using EnvDTE80;

namespace SYCLToolsets.ToolOptions
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// This class will also show the dialog box in the "Intel Composer XE / Compilers" category
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [ProvideOptionPage(typeof(FPGASettingsPage), @"Intel oneAPI", "FPGA Settings", -1, -1, true)]
    [ProvideIntelOptionPage(typeof(CompilerSelectionPage), "Intel_Composer_XE", "DPC++", "Compilers", 115, 116, 114, true, 10)]
    [ProvideAutoLoad(UIContextGuids80.NoSolution, PackageAutoLoadFlags.BackgroundLoad)]
    [Guid(PackageGuidString)]
    public sealed class ToolOptionsPackage : AsyncPackage
    {
        /// <summary>
        /// ToolOptionsPackage GUID string.
        /// </summary>
        public const string PackageGuidString = "a779fa45-ea8e-4bf0-a2c1-4e057f301388";

        public ToolOptionsPackage()
        {
            // Inside this method you can place any initialization code that does not require
            // any Visual Studio service because at this point the package object is created but
            // not sited yet inside Visual Studio environment. The place to do all the other
            // initialization is the Initialize method.
        }

        #region Package Members
        // This function is called before the package initialization is complete
        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            // The package is registered to auto-load in the background when no solution is open,
            // so this may start on a pool thread. Any work added after this line runs on the UI
            // thread, and the call returns early if the token is cancelled.
            await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
        }

        #endregion

    }
}
