using System;

namespace OneApi.Core.Contracts.MessageQueue
{
    [Flags]
    public enum MessageType
    {
        Log = 1,
        Analytic = 2,
        Notification = 4,
        InfoDialog = 8,
        /// <summary>
        /// Written to the log file (OneApiLogger).
        /// </summary>
        Information = 16,
        /// <summary>
        /// Shown in a message box, with the category as its caption (DialogService).
        /// </summary>
        Dialog = 32,
        /// <summary>
        /// Written to the output pane and the status bar (Output).
        /// </summary>
        Console = 64,
        /// <summary>
        /// The kinds that producers send, each made of the flags of the consumers that must get it.
        /// </summary>
        Info = Information,
        Other = Information | Console,
        FeedEmpty = Information | Dialog,
        FeedLatest = Information | Dialog,
        SchemaError = Information | Dialog,
        /// <summary>
        /// All combines the seven flags, value 127; new kinds need powers of two and must be added
        /// here too.
        /// </summary>
        All = Log | Analytic | Notification | InfoDialog | Information | Dialog | Console
    }
}
