/*
 * Shows message boxes and help topics inside Visual Studio. Two methods go through the shell's
 * IVsUIShell, one through the WPF MessageBox, and one asks the help service to display a topic by
 * F1 keyword.
 */
using Microsoft;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VSHelp;
using Microsoft.VisualStudio.VSHelp80;
using System;
using System.Windows;

namespace Intel.Misc.Utilities
{
    public static class Messages
    {
        public static void ShowExceptionMessage(string message, OLEMSGICON icon)
        {
            // The shell comes from the global service provider here, whereas
            // ShowInformationalMessage takes it from the caller.
            var uiShell = Package.GetGlobalService(typeof(SVsUIShell)) as IVsUIShell;
            var clsid = Guid.Empty;

            // ThrowOnFailure turns a failing HRESULT from the dialog into an exception. The chosen
            // button in result is ignored, since only OK is offered.
            ErrorHandler.ThrowOnFailure(uiShell.ShowMessageBox(
                0,
                ref clsid,
                null,
                message,
                null,
                0,
                OLEMSGBUTTON.OLEMSGBUTTON_OK,
                OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST,
                icon,
                0,        // false
                out int result));
        }

        public static void ShowInformationalMessage(IVsUIShell shell, string message)
        {
            int result;
            var clsid = Guid.Empty;
            ErrorHandler.ThrowOnFailure(shell.ShowMessageBox(
                0,
                ref clsid,
                "For Your Information",
                message,
                string.Empty,
                0,
                OLEMSGBUTTON.OLEMSGBUTTON_OK,
                OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST,
                OLEMSGICON.OLEMSGICON_INFO,
                0,        // false
                out result));
        }

        public static void ShowExclamationMessage(string message, string title)
        {
            var mr = MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        public static void ShowHelpByF1Keyword(string keyword)
        {
            // The help service object is cast to Help2; the cast throws InvalidCastException if
            // the service has another type.
            var help = (Help2)Package.GetGlobalService(typeof(SVsHelp));
            help.DisplayTopicFromF1Keyword(keyword);
        }
    }
}
