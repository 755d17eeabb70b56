/*
 * Fixed RabbitMQ naming and tuning values for one station and user, set once in the constructor
 * and exposed read-only through IRmqConventions. Only the user id changes the names: it becomes
 * the per-user routing key and is appended to the per-user queue names, while exchange names and
 * the control routing key are constants.
 */
using System;
using Pelneto.Core;

namespace Pelneto.Rabbit
{
    public class RmqConventions : IRmqConventions
    {
        /// <summary>
        /// Every property is get-only, so a different user or station needs a new instance; userId
        /// is used as given, so a null or empty id yields names such as "from_user-" and an empty
        /// routing key.
        /// </summary>
        public RmqConventions(string stationId, string productName, string productVersion, RuntimeEnvironment runtimeEnvironment, string userId)
        {
            StationId = stationId;
            ProductName = productName;
            ProductVersion = productVersion;
            RunEnvironment = ConfigurationParser.GetRuntimeEnvironment(runtimeEnvironment);

            // Control traffic and user messages share the durable exchange "from_csharp"; only the
            // routing key tells them apart, "control" for the first and the user id for the
            // second.
            ToServerControlExchangeName = "from_csharp";
            ToServerControlExchangeDurable = true;
            ToServerControlRoutingKey = "control";
            ToServerControlQueueName = "from_csharp";

            ToServerMessageExchangeName = "from_csharp";
            ToServerMessageExchangeDurable = true;
            ToServerMessageRoutingKey = userId;
            // When passed to RmqWrapper.SendMessageAsync as expirationTimeout, this is read as
            // milliseconds, so each message expires after 60 seconds.
            ToServerMessageExpirationTimeout = 60000;
            ToServerMessageQueueName = "from_user-" + userId;

            WaitOeHeaderAck = 5000;
            WaitOeContentAck = 5000;

            ToClientMessageExchangeName = "to_csharp";
            // For user id "u7" this gives the queue "to_user-u7" bound with routing key "u7"; the
            // queue is durable and not auto-deleted, so it stays on the broker after the client
            // disconnects.
            ToClientMessageQueueName = "to_user-" + userId;
            ToClientMessageQueueDurable = true;
            ToClientMessageQueueAutoDelete = false;
            ToClientMessageRoutingKey = userId;
            WaitToStopConsuming = 3;

            RequestedHeartBeat = TimeSpan.FromSeconds(10);
            PrefetchCount = 3;
            PersistentMessages = false;
            PublisherConfirms = true;
            CytaviaProtoVer = "24.12.01";
        }

        public int WaitToStopConsuming { get; }

        public string StationId { get; }

        public string ProductName { get; }
        public string ProductVersion { get; }
        public string RunEnvironment { get; }

        public string ToServerControlExchangeName { get; }
        public bool ToServerControlExchangeDurable { get; }
        public string ToServerControlRoutingKey { get; }
        public string ToServerControlQueueName { get; }
        public string ToServerMessageExchangeName { get; }
        public bool ToServerMessageExchangeDurable { get; }
        public string ToServerMessageRoutingKey { get; }
        public int ToServerMessageExpirationTimeout { get; }
        public string ToServerMessageQueueName { get; }
        public int WaitOeHeaderAck { get; }
        public int WaitOeContentAck { get; }
        public string ToClientMessageQueueName { get; }
        public bool ToClientMessageQueueDurable { get; }
        public bool ToClientMessageQueueAutoDelete { get; }
        public string ToClientMessageExchangeName { get; }
        public string ToClientMessageRoutingKey { get; }
        public TimeSpan RequestedHeartBeat { get; }
        public ushort PrefetchCount { get; }
        public bool PersistentMessages { get; }
        public bool PublisherConfirms { get; }
        public string CytaviaProtoVer { get; }
    }
}
