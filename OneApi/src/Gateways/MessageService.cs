/*
 * Acts as a process-wide publish/subscribe hub. Consumers register once by Id, and each message
 * passed to EnQueue is queued, immediately taken back off the queue and handed to every registered
 * consumer in parallel. Each consumer checks the message type flags itself and ignores messages it
 * does not handle. The consumer tasks are started but never awaited.
 */
using OneApi.Core.Contracts;
using OneApi.Core.ExtensionMethods;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OneApi.Gateways
{
    public class MessageService : IOneApiMQService
    {
        private static IOneApiMQService instance;
        private static readonly object key = new object();

        public static IOneApiMQService Instance
        {
            get
            {
                lock (key) 
                {
                    if (instance == null) 
                    {
                        instance = new MessageService();
                    }
                    return instance;
                } 
            }
        }

        private ConcurrentQueue<IOneApiMessage> Queue { get; set; } = new ConcurrentQueue<IOneApiMessage>();

        /// <summary>
        /// Keyed by consumer Id. When two consumers share an Id, the one registered first is kept
        /// and later ones are dropped without notice.
        /// </summary>
        private Dictionary<Guid, IOneApiMessageConsumer> Consumers = new Dictionary<Guid, IOneApiMessageConsumer>();

        private MessageService()
        {
        }

        public void Register(List<IOneApiMessageConsumer> consumers)
        {
            if (consumers == null
                || consumers.Count == 0)
            {
                return;
            }

            foreach (var consumer in consumers)
            {
                Register(consumer);
            }
        }
        public void Register(IOneApiMessageConsumer consumer)
        {
            if (consumer == null)
            {
                return;
            }

            if (!Consumers.ContainsKey(consumer.Id))
            {
                Consumers.Add(consumer.Id, consumer);
            }
        }

        public void DeQueue(out IOneApiMessage message)
        {
            // Yields null rather than throwing when the queue is empty.
            message = Queue.TryDequeue(out var output) ? output : null;
        }

        public void EnQueue(IOneApiMessage message)
        {
            // Messages with blank content are dropped and never reach consumers.
            if (!message.Content.IsNullOrWhiteSpace())
            {
                Queue.Enqueue(message);
                OnEnqueue();
            }
        }

        private void OnEnqueue()
        {
            DeQueue(out var message);

            Parallel.ForEach(Consumers, (c) =>
            {
                c.Value.ConsumeAsync(message);
            });
        }
    }
}
