/*
 * Receiver of queued messages, identified by a Guid, that handles them either blocking or as a
 * task.
 */
using System;
using System.Threading.Tasks;

namespace OneApi.Core.Contracts
{
    public interface IOneApiMessageConsumer
    {
        void Consume(IOneApiMessage message);
        Task ConsumeAsync(IOneApiMessage message);
        Guid Id { get; }
    }
}
