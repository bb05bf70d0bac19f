/*
 * Queue service that keeps consumers, registered singly or as a list. It moves messages in with
 * EnQueue and out through DeQueue's out parameter.
 */
using System.Collections.Generic;

namespace OneApi.Core.Contracts
{
    public interface IOneApiMQService
    {
        void Register(List<IOneApiMessageConsumer> consumers);
        void Register(IOneApiMessageConsumer consumer);
        void DeQueue(out IOneApiMessage message);
        void EnQueue(IOneApiMessage message);
    }
}
