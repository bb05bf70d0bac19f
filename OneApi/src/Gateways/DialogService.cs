/*
 * Shows queued messages flagged as Dialog in a Windows Forms message box, with the message
 * category as the caption. The asynchronous entry point moves to the Visual Studio main thread
 * before it calls the synchronous one, because Consume throws when run off that thread.
 */
using Microsoft.VisualStudio.Shell;
using OneApi.Core.Constants;
using OneApi.Core.Contracts;
using OneApi.Core.Contracts.MessageQueue;
using System;
using System.Windows.Forms;

namespace OneApi.Gateways
{
    public class DialogService : IDialogService, IOneApiMessageConsumer
    {
        public Guid Id { get; set; }

        public void Consume(IOneApiMessage message)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            if (message.Type.HasFlag(MessageType.Dialog))
            {
                ShowDialog(message.Content, message.Category);
            }
        }

        public System.Threading.Tasks.Task ConsumeAsync(IOneApiMessage message)
        {
            return System.Threading.Tasks.Task.Run(async () =>
            {
                await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                Consume(message);
            });
        }

        public void ShowDialog(string message , string caption , IWin32Window owner = null, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            // The button the user pressed is discarded, so callers cannot react to the choice.
            _ = MessageBox.Show(owner, message, caption, buttons);
        }
    }
}
