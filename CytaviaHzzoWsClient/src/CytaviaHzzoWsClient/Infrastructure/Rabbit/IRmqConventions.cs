/*
 * Read-only RabbitMQ tuning values: heartbeat, prefetch, message persistence and publisher
 * confirms.
 */
using System;
namespace CytaviaHzzoWsClient.Infrastructure.Rabbit
{
	public interface IRmqConventions
	{
		TimeSpan RequestedHeartBeat { get; }

		ushort PrefetchCount { get; }

		bool PersistentMessages { get; }

		bool PublisherConfirms { get; }
	}
}
