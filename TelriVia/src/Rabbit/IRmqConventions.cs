/*
 * Read-only set of RabbitMQ settings for one client: exchange, queue and routing key names for
 * traffic to and from the server, durability flags, wait times and connection tuning.
 * RmqConventions fills the values, and RmqWrapper reads them when it builds its connection and its
 * message properties.
 */
using System;

namespace Pelneto.Rabbit
{
    public interface IRmqConventions
    {
        int WaitToStopConsuming { get; }
        string StationId { get; }
        string ProductName { get; }
        string ProductVersion { get; }
        string RunEnvironment { get; }
        string ToServerControlExchangeName { get; }
        bool ToServerControlExchangeDurable { get; }
        string ToServerControlRoutingKey { get; }
        string ToServerControlQueueName { get; }
        string ToServerMessageExchangeName { get; }
        bool ToServerMessageExchangeDurable { get; }
        string ToServerMessageRoutingKey { get; }
        int ToServerMessageExpirationTimeout { get; }
        string ToServerMessageQueueName { get; }
        int WaitOeHeaderAck { get; }
        int WaitOeContentAck { get; }
        string ToClientMessageRoutingKey { get; }
        string ToClientMessageExchangeName { get; }
        string ToClientMessageQueueName { get; }
        bool ToClientMessageQueueDurable { get; }
        bool ToClientMessageQueueAutoDelete { get; }
        /// <summary>
        /// These four values are copied unchanged into the EasyNetQ connection configuration each
        /// time a bus is built.
        /// </summary>
        TimeSpan RequestedHeartBeat { get; }
        ushort PrefetchCount { get; }
        bool PersistentMessages { get; }
        bool PublisherConfirms { get; }
        string CytaviaProtoVer { get; }
    }
}
