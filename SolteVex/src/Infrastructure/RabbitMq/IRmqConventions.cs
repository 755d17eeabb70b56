/*
 * Read-only RabbitMQ settings: station, product and environment identity, exchange and routing
 * names for each direction, and timeouts, heartbeat, prefetch, persistence and publisher-confirm
 * options.
 */
using System;

namespace SolteVex.Infrastructure.RabbitMq
{
	public interface IRmqConventions
	{
		string StationId { get; }
		string ProductName { get; }
		string RunEnvironment { get; }

		int WaitToStopConsuming { get; }

		string ToServerControlExchangeName { get; }
		string ToServerControlRoutingKey { get; }

		string ToServerMessageExchangeName { get; }
		string ToServerMessageRoutingKey { get; }

		/// <summary>
		/// Only the client-bound direction names a queue; server-bound traffic is addressed by
		/// exchange and routing key alone.
		/// </summary>
		string ToClientMessageQueueName { get; }
		string ToClientMessageExchangeName { get; }
		string ToClientMessageRoutingKey { get; }

		int ToServerExpirationTimeoutMs { get; }
		int ToClientPerQueueTtlMs { get; }
		int WaitOnSignedHeaderAckTimeout { get; }
		int WaitOnSignedContentAckTimeout { get; }
		TimeSpan RequestedHeartBeat { get; }

		/// <summary>
		/// Declared as ushort because the AMQP prefetch count is a 16-bit field.
		/// </summary>
		ushort PrefetchCount { get; }
		bool PersistentMessages { get; }
		bool PublisherConfirms { get; }

		string CytaviaProtoVer { get; }
	}
}
