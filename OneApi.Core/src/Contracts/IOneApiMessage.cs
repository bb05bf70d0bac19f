/*
 * Read-only view of a queued message: its MessageType flags, its text content and an optional
 * category.
 */
using OneApi.Core.Contracts.MessageQueue;

namespace OneApi.Core.Contracts
{
    public interface IOneApiMessage
    {
        MessageType Type { get;  }
        string Content { get;  }
        string Category { get; }
    }
}
