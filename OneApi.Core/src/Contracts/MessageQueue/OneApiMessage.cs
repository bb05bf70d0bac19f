/*
 * Immutable message: type, content and category are set once by the constructor and have private
 * setters.
 */
using System;

namespace OneApi.Core.Contracts.MessageQueue
{
    public class OneApiMessage : IOneApiMessage
    {
        public MessageType Type { get; private set; }

        public string Content { get; private set; }

        public string Category { get; private set; }

        /// <summary>
        /// Category defaults to null when omitted. Type may combine several flags, for example Log
        /// | Analytic.
        /// </summary>
        public OneApiMessage(MessageType type, string content, string category = null)
        {
            Type = type;
            Content = content;
            Category = category;
        }
    }
}
