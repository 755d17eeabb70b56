/*
 * Thin EasyNetQ gateway to RabbitMQ that publishes messages, declares a queue bound to an exchange
 * for consuming, opens the bus, checks health and starts consumers.
 */
using Pelneto.FailureHandling;
using EasyNetQ.Consumer;
using EasyNetQ.Topology;
using System;
using System.Threading;
using System.Threading.Tasks;


namespace SolteVex.Infrastructure.RabbitMq
{
	/// <summary>
	/// Posrednik do RabbitMq-a.
	/// </summary>
	public interface IRmqWrapper : IDisposable
	{
		/// <summary>
		/// By default the exchange and queue are durable and not auto-deleted, and retryCount is
		/// three.
		/// </summary>
		Result SendMessage<T>(T mesage, string exchangeName, string routingKey, int expirationTimeout = 0, string queueName = "", int perQueueTtl = 0, int retryCount = 3, bool exchangeDurable = true, bool queueDurable = true, bool queueAutoDelete = false)
			where T : class;
		Result<Queue> EnsureConsumeInfrastructure(string queueName, string exchangeName, string routingKey, int perQueueTtlMs = 0, bool purge = false, bool exchangeDurable = true, bool queueDurable = true, bool queueAutoDelete = false);

		void OpenBus();

		Task<Result> CheckHealthAsync(CancellationToken cancellationToken = default);

		/// <summary>
		/// Takes the Queue produced by EnsureConsumeInfrastructure, and handlers are registered
		/// inside the addHandlers callback.
		/// </summary>
		IDisposable Consume(Queue queue, Action<IHandlerRegistration> addHandlers);
	}
}
