/*
 * Declares the read-only settings a RabbitMQ client needs. These are station and product identity,
 * and the exchange, queue and routing-key names with durability flags for server-bound control
 * traffic, server-bound messages and client-bound messages. They also include timeouts, heartbeat,
 * prefetch count, persistence and publisher-confirm options, and a protocol version string.
 */
using System;

namespace Pelneto.Rabbit
{
    public interface IRmqConventions
    {
        string StationId { get; }
        string ProductName { get; }
        string ProductVersion { get; }
        string RunEnvironment { get; }
        int WaitToStopConsuming { get; }

        string ToServerControlExchangeName { get; }
        bool ToServerControlExchangeDurable { get; }
        string ToServerControlRoutingKey { get; }
        string ToServerControlQueueName { get; }

        string ToServerMessageExchangeName { get; }
        bool ToServerMessageExchangeDurable { get; }
        string ToServerMessageRoutingKey { get; }

        string ToClientMessageQueueName { get; }
        bool ToClientMessageQueueDurable { get; }
        bool ToClientMessageQueueAutoDelete { get; }
        string ToClientMessageExchangeName { get; }
        string ToClientMessageRoutingKey { get; }

        /// <summary>
        /// This is a plain int like the expirationTimeout parameter of
        /// IRmqWrapper.SendMessageAsync, so its unit is set by whoever reads it.
        /// </summary>
        int ToServerMessageExpirationTimeout { get; }

        string ToServerMessageQueueName { get; }

        int WaitOeHeaderAck { get; }
        int WaitOeContentAck { get; }
        /// <summary>
        /// The heartbeat is a TimeSpan, while the other wait values are plain ints.
        /// </summary>
        TimeSpan RequestedHeartBeat { get; }
        /// <summary>
        /// As a ushort this cannot be negative and tops out at 65535.
        /// </summary>
        ushort PrefetchCount { get; }
        bool PersistentMessages { get; }
        bool PublisherConfirms { get; }
        string CytaviaProtoVer { get; }
    }
}
