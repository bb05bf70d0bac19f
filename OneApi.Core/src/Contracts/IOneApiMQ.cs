/*
 * A named queue with a Guid identity. Messages go in through EnQueue and come out through
 * DeQueue's out parameter.
 */
using OneApi.Core.Contracts.MessageQueue;
using System;

namespace OneApi.Core.Contracts
{
    public interface IOneApiMQ
    {
        Guid ID { get; }
        string Name { get; }
        void EnQueue(IOneApiMessage message);
        void DeQueue(out IOneApiMessage message);
    }
}
