/*
 * Read-only settings for RabbitMQ use. They cover station and product identity, the exchange,
 * routing key and queue for each direction, and durability flags. They also hold message expiry
 * and ack wait times, and connection options for heartbeat, prefetch, persistence and publisher
 * confirms.
 */
using System;
using Pelneto.Core;

namespace TaldaRio.Infrastructure.Rabbit;

/// <summary>
/// Predstavlja implementaciju konvencija koje se primjenjuju kod kori≈°tenja rabbit-a
/// </summary>
public interface IRmqConventions
{
    public string StationId { get; }
    public string ProductName { get; }
    public string RunEnvironment { get; }

    public int WaitToStopConsuming { get; }

    public string ToServerControlExchangeName { get; }
    public bool ToServerControlExchangeDurable { get; }
    public string ToServerControlRoutingKey { get; }

    public string ToServerMessageExchangeName { get; }
    public bool ToServerMessageExchangeDurable { get; }
    public string ToServerMessageRoutingKey { get; }

    public string ToClientMessageQueueName { get; }
    public bool ToClientMessageQueueDurable { get; }
    public bool ToClientMessageQueueAutoDelete { get; }
    public string ToClientMessageExchangeName { get; }
    public string ToClientMessageRoutingKey { get; }

    public int ToServerMessageExpirationTimeout { get; }
    public int ToClientMessageExpirationTimeout { get; }
    public int WaitOeHeaderAck { get; }
    public int WaitOeContentAck { get; }

    public TimeSpan RequestedHeartBeat { get; }

    /// <summary>
    /// A ushort, because AMQP carries the consumer prefetch count as a 16-bit value.
    /// </summary>
    public ushort PrefetchCount { get; }

    public bool PersistentMessages { get; }

    public bool PublisherConfirms { get; }

    public string CytaviaProtoVer { get; }
}
