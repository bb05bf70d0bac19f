/*
 * Routes Console-flagged queue messages to a Visual Studio output window pane and to the status
 * bar, both supplied at construction. The asynchronous consumer switches to the main thread
 * because every write here throws when called off the UI thread. Each message is written to the
 * pane with a trailing newline and is also set as the status bar text.
 */
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Newtonsoft.Json;
using OneApi.Core.Contracts;
using OneApi.Core.Contracts.MessageQueue;
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace OneApi.Gateways
{
    /// <summary>
    /// Sends messages to the <see cref="OutputWindowPane"/>
    /// </summary>
    public class Output : IOneApiOutput, IOneApiMessageConsumer
    {
        public IVsOutputWindowPane OutputWindowPane { get; private set; }
        public IVsStatusbar StatusBar { get; private set; }

        public Guid Id { get { return new Guid("E07372BF-9FFF-4D70-ACC3-35FD8DA0CFFE"); } } //this Id is bound to MessageType.Console

        public Output(IVsOutputWindowPane outputWindow, IVsStatusbar statusBar)
        {
            OutputWindowPane = outputWindow;
            StatusBar = statusBar;
        }

        public void WriteToOutput(string message)
        {

            ThreadHelper.ThrowIfNotOnUIThread();
            // A null pane or status bar is tolerated, and the write is skipped.
            if (OutputWindowPane != null)
            {
                OutputWindowPane.OutputString(message + "\n");
            }
        }

        public void WriteToStatus(string message)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            if (StatusBar != null)
            {
                // The status bar holds only the latest text, so each Console message replaces the
                // previous one.
                StatusBar.SetColorText(message, 32000u, 500000u);
            }
        }

        public void ActivateOutputWindow()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            OutputWindowPane.Activate();
        }

        public Task ConsumeAsync(IOneApiMessage message)
        {
            return Task.Run(async () =>
            {
                await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                Consume(message);
            });
        }

        public void Consume(IOneApiMessage message)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            if (message.Type.HasFlag(MessageType.Console))
            {
                WriteToOutput(message.Content);
                // The same content goes to both places, so the status bar shows the last line
                // written to the pane.
                WriteToStatus(message.Content);
            }
        }
    }
}
