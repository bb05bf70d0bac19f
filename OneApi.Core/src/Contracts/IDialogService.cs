/*
 * Shows a message box with text, caption, owner window and a WinForms button set.
 */
using System.Windows.Forms;

namespace OneApi.Core.Contracts
{
    public interface IDialogService
    {
        void ShowDialog(string message, string caption, IWin32Window owner, MessageBoxButtons buttons);
    }
}
