using System;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.VisualStudio;

namespace Intel.CommonTools
{
    /// <summary>
    /// The log of one workflow run: what the steps printed, and the result of each phase. It is
    /// kept in the profile directory as "&lt;title&gt;.log", written again at each log step.
    /// </summary>
    internal class Logger
    {
        private readonly DataProvider provider;
        private readonly StringBuilder log = new StringBuilder();

        internal Logger(DataProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Adds a line to the log; with <paramref name="showInOutput"/> set it goes to the
        /// provider's output pane too.
        /// </summary>
        internal void LogMessage(string message, bool showInOutput)
        {
            log.AppendLine(message);
            if (showInOutput)
            {
                ErrorHandler.ThrowOnFailure(provider.OutputWindow.OutputString(message + Environment.NewLine));
            }
        }

        /// <summary>
        /// Records the end of a phase and saves the log. The steps inside the workflow
        /// (after the instrumented build and after the application run) go on to the next step;
        /// after the last ones the caller finishes.
        /// </summary>
        internal void Run(ProviderAction action, bool skipped)
        {
            LogMessage(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", action, skipped ? "skipped" : "done"), false);
            string directory = provider.ProfileDirectoryExpanded;
            Directory.CreateDirectory(directory);
            File.WriteAllText(Path.Combine(directory, provider.Title + ".log"), log.ToString());
            if (action == ProviderAction.SaveInstrumentationLog || action == ProviderAction.SaveRunLog)
            {
                provider.RunPhase();
            }
        }
    }
}
