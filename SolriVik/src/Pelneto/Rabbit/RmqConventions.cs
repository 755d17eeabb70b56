/*
 * Holds the fixed RabbitMQ naming and tuning values for one client, set once in the constructor
 * and exposed read-only through IRmqConventions. Control messages and outbound data messages share
 * the from_csharp exchange but use different routing keys: the literal control for control
 * messages and the user id for data. Inbound messages use the to_csharp exchange and a per-user
 * queue, so each user id gets its own pair of queues.
 */
using System;
using Pelneto.Core;

namespace Pelneto.Rabbit
{
    public class RmqConventions : IRmqConventions
    {
        public RmqConventions(string stationId, string productName,
            string productVersion, RuntimeEnvironment runtimeEnvironment, string userId)
        {
            StationId = stationId;
            ProductName = productName;
            ProductVersion = productVersion;
            // ConfigurationParser turns the enum into a string, and that string is what login
            // messages carry as RuntimeEnvironment.
            RunEnvironment = ConfigurationParser.GetRuntimeEnvironment(runtimeEnvironment);
            ToServerControlExchangeName = "from_csharp"; // control
            ToServerControlExchangeDurable = true;
            ToServerControlRoutingKey = "control";
            ToServerControlQueueName = "from_csharp";
            ToServerMessageExchangeName = "from_csharp";
            ToServerMessageExchangeDurable = true;
            ToServerMessageRoutingKey = userId;
            ToServerMessageExpirationTimeout = 60000;
            // With userId u1 the queues are from_user-u1 and to_user-u1, and both routing keys are
            // u1.
            ToServerMessageQueueName = $"from_user-{userId}";
            WaitOeHeaderAck = 5000;
            WaitOeContentAck = 5000;
            ToClientMessageExchangeName = "to_csharp";
            ToClientMessageQueueName = $"to_user-{userId}";
            ToClientMessageQueueDurable = true;
            ToClientMessageQueueAutoDelete = false;
            ToClientMessageRoutingKey = userId;
            WaitToStopConsuming = 3;
            // Ten seconds, built from hours, minutes and seconds.
            RequestedHeartBeat = new TimeSpan(0, 0, 10);
            PrefetchCount = 3;
            PersistentMessages = false;
            PublisherConfirms = true;
            // Protocol version string that RmqConnector puts into the login message.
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
