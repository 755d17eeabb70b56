/*
 * Thin layer over an EasyNetQ bus. It sends typed messages with expiry, TTL, retry and durability
 * options, declares the exchange and queue to consume from, checks health, and starts a consumer,
 * returning an IDisposable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.FailureHandling;
using EasyNetQ.Consumer;
using EasyNetQ.Topology;

namespace TaldaRio.Infrastructure.Rabbit
{
    public interface IRmqWrapper : IDisposable
    {
        /// <summary>
        /// Defaults are expirationTimeout and perQueueTtl of 0, three retries, a durable exchange
        /// and queue, no auto-delete and an empty queue name.
        /// </summary>
        Result SendMessage<T>(T mesage, string exchangeName, string routingKey, int expirationTimeout = 0, string queueName = "",
            int perQueueTtl = 0, int retryCount = 3, bool exchangeDurable = true, bool queueDurable = true, bool queueAutoDelete = false)
            where T : class;
        
        Result<Queue> EnsureConsumeInfrastructure(string queueName, string exchangeName, string routingKey, int perQueueTtl = 0, bool purge = false,
            bool exchangeDurable = true, bool queueDurable = true, bool queueAutoDelete = false);

        void OpenBus();

        Task<Result> CheckHealthAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// The Queue it takes is the type that EnsureConsumeInfrastructure returns inside its
        /// Result.
        /// </summary>
        IDisposable Consume(Queue queue, Action<IHandlerRegistration> addHandlers);
    }
}
