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
        /// All combines the four flags, value 15; new kinds need powers of two and must be added
        /// here too.
        /// </summary>
        All = Log | Analytic | Notification | InfoDialog
    }
}
