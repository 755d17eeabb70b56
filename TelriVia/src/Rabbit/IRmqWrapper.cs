using System;
using System.Threading.Tasks;
using Pelneto.FailureHandling;
using EasyNetQ;
using EasyNetQ.Consumer;
using EasyNetQ.Topology;

namespace Pelneto.Rabbit
{
    /// <summary>
    /// Methods return a Result instead of throwing for cancellation, retry exhaustion or broker
    /// errors.
    /// </summary>
    public interface IRmqWrapper
    {
        bool IsConnected { get; }
        /// <summary>
        ///     Open bus and subscribe to its connection events.
        /// </summary>
        void OpenBus();

        /// <summary>
        ///     The consumer will consume messages in its own thread and execute the callback in that thread.
        ///     It will continue to consume messages as long as it is connected.
        /// </summary>
        /// <param name="queue">The queue that will be consumed</param>
        /// <param name="addHandlers">A callback where you can register message handlers for the message types your want your consumer to handle.</param>
        IDisposable Consume(Queue queue, Action<IHandlerRegistration> addHandlers);

        /// <summary>
        /// retryCount counts extra attempts after the first one. The queue is declared and bound
        /// only when queueName and routingKey are both non-blank, and perQueueTtl is in seconds.
        /// </summary>
        Task<Result> SendMessageAsync<T>(T mesage,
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
        /// queueAutoDelete defaults to true here, so the queue is removed once its last consumer
        /// stops. purge empties it before binding.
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

        /// <summary>
        ///     Ping RabbitMQ, and if succeed don't close connection
        /// </summary>
        Task<Result> CheckHealthAsync(System.Threading.CancellationToken cancellationToken = default);
    }
}
