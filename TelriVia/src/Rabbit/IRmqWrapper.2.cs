/*
 * Contract for a disposable RabbitMQ wrapper built on EasyNetQ types. OpenBus and IsConnected
 * cover the connection, SendMessageAsync publishes a class-typed message to an exchange with a
 * routing key, and CheckHealthAsync reports health as a Result.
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
        Task<Result> SendMessageAsync<T>(T mesage, string exchangeName, string routingKey, int expirationTimeout = 0,
            int retryCount = 3, bool exchangeDurable = false, string queueName="",
            int perQueueTtl = 0, bool queueDurable = false, bool queueAutoDelete = false) where T : class;

        /// <summary>
        /// Declares the exchange, queue and binding, and returns the Queue that Consume needs. Here
        /// queueAutoDelete defaults to true, while in SendMessageAsync it defaults to false.
        /// </summary>
        Task<Result<Queue>> EnsureConsumeInfrastructureAsync(string queueName, string exchangeName, string routingKey,
            int perQueueTtl = 0, bool purge = false, bool exchangeDurable = false, bool queueDurable = false,
            bool queueAutoDelete = true);

        bool IsConnected { get; }

        void OpenBus();

        Task<Result> CheckHealthAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Starts consuming the given queue with the handlers registered by addHandlers; the
        /// returned IDisposable is what is available for stopping it.
        /// </summary>
        IDisposable Consume(Queue queue, Action<IHandlerRegistration> addHandlers);
    }
}
