/*
 * Declares a RabbitMQ wrapper whose operations return Result values: publishing with retries,
 * declaring a queue bound to an exchange, opening the bus, a health check and starting a consumer.
 * Its default arguments apply to every call made through this interface type.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.FailureHandling;
using EasyNetQ;
using EasyNetQ.Consumer;
using EasyNetQ.Topology;

namespace CalraVex.Infrastructure.Rabbit
{
	public interface IRmqWrapper : IDisposable
	{
		Result SendMessage<T>(T mesage, string exchangeName, string routingKey, string messageType = "", int expirationTimeout = 0, string queueName = "", int perQueueTtl = 0,
		  int retryCount = 3, bool exchangeDurable = true, bool queueDurable = true, bool queueAutoDelete = false) where T : class;

		Result<Queue> EnsureConsumeInfrastructure(string queueName, string exchangeName, string routingKey, int perQueueTtl = 0, bool purge = false,
		  bool exchangeDurable = true, bool queueDurable = true, bool queueAutoDelete = false);

		void OpenBus();
		Task<Result> CheckHealthAsync(CancellationToken cancellationToken = default);
		IDisposable Consume(Queue queue, Action<IHandlerRegistration> addHandlers);
	}
}
