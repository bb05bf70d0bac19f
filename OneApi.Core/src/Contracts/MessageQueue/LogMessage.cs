/*
 * A message of type Log that also carries a severity.
 */
using OneApi.Core.Contracts.MessageQueue;

namespace OneApi.Core.Contracts.MessageQueue
{
    public class LogMessage : OneApiMessage
    {
        public LogLevel Level { get; private set; }

        /// <summary>
        /// Sets Type to Log and leaves Category null. Level keeps its default, Debug, because Debug
        /// is the enum's zero member.
        /// </summary>
        public LogMessage(string message) : base(MessageType.Log, message, null)
        {

        }

        public LogMessage(string message, LogLevel level) : this(message)
        {
            Level = level;
        }
    }
}
