/*
 * Declares a disposable wrapper over an EasyNetQ bus. It publishes a message to an exchange with a
 * routing key, optionally declaring a queue. It also builds the exchange, queue and binding needed
 * for consuming and returns the Queue, checks health, and attaches consumer handlers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.FailureHandling;
using EasyNetQ.Consumer;
using EasyNetQ.Topology;

namespace Pelneto.Rabbit
{
    public interface IRmqWrapper : IDisposable
    {
        /// <summary>
        /// Defaults are no expiration, 3 retries, a non-durable exchange and queue, no per-queue
        /// TTL and an empty queueName.
        /// </summary>
        Task<Result> SendMessageAsync<T>(
            T mesage,
            string exchangeName,
            string routingKey,
            int expirationTimeout = 0,
            int retryCount = 3,
            bool exchangeDurable = false,
            string queueName = "",
            int perQueueTtl = 0,
            bool queueDurable = false,
            bool queueAutoDelete = false) where T : class;

        /// <summary>
        /// queueAutoDelete defaults to true here but to false in SendMessageAsync, so a consume
        /// queue auto-deletes unless the caller says otherwise; purge defaults to false.
        /// </summary>
        Task<Result<Queue>> EnsureConsumeInfrastructureAsync(
            string queueName,
            string exchangeName,
            string routingKey,
            int perQueueTtl = 0,
            bool purge = false,
            bool exchangeDurable = false,
            bool queueDurable = false,
            bool queueAutoDelete = true);

        bool IsConnected { get; }
        void OpenBus();
        Task<Result> CheckHealthAsync(CancellationToken cancellationToken = default);
        IDisposable Consume(Queue queue, Action<IHandlerRegistration> addHandlers);
    }
}
