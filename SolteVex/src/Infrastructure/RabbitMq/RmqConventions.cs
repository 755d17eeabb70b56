/*
 * Holds fixed RabbitMQ naming and tuning values for one station and user, all set once in the
 * constructor and exposed as read-only properties. Server-bound messages go to the "from_csharp"
 * exchange, and client-bound messages arrive from "to_csharp" in a per-user queue.
 */
using System;
using Pelneto.Core;

namespace SolteVex.Infrastructure.RabbitMq
{
    public class RmqConventions : IRmqConventions
    {
        public RmqConventions(string stationId, string productName, RuntimeEnvironment runtimeEnvironment, string userId, int rabbitMqMaxAnswerWait)
        {
            StationId = stationId;
            ProductName = productName;
            // Stores the string the parser returns for the given runtime environment rather than
            // the value itself.
            RunEnvironment = ConfigurationParser.GetRuntimeEnvironment(runtimeEnvironment);

            ToServerControlExchangeName = "from_csharp";
            ToServerControlRoutingKey = "control";

            ToServerMessageExchangeName = "from_csharp";
            ToServerMessageRoutingKey = userId;

            // 10 * 60 * 1000 = 600000 ms, ten minutes.
            ToServerExpirationTimeoutMs = 10 * 60 * 1000; //10min wait to send completed response

            // One parameter sets both ack waits, so header and content waits cannot differ.
            WaitOnSignedHeaderAckTimeout = rabbitMqMaxAnswerWait;
            WaitOnSignedContentAckTimeout = rabbitMqMaxAnswerWait;

            ToClientMessageExchangeName = "to_csharp";
            // Queue and routing key derive from userId, giving each user its own queue: userId
            // "42" yields queue "to_user-42" bound with key "42".
            ToClientMessageQueueName = $"to_user-{userId}";
            ToClientMessageRoutingKey = userId;
            ToClientPerQueueTtlMs = 10 * 60 * 1000; //10min - queue will self delete after this wait since last use

            WaitToStopConsuming = 3;

            RequestedHeartBeat = TimeSpan.FromSeconds(10);
            // In RabbitMQ the prefetch count caps unacknowledged deliveries held by a consumer at
            // once, here ten.
            PrefetchCount = 10;
            PersistentMessages = false;
            PublisherConfirms = true;
            CytaviaProtoVer = "24.12.01";
        }
        public int WaitToStopConsuming { get; }
        public string StationId { get; }
        public string ProductName { get; }
        public string RunEnvironment { get; }
        public string ToServerControlExchangeName { get; }
        public string ToServerControlRoutingKey { get; }
        public string ToServerMessageExchangeName { get; }
        public string ToServerMessageRoutingKey { get; }
        public int ToServerExpirationTimeoutMs { get; }
        public int WaitOnSignedHeaderAckTimeout { get; }
        public int WaitOnSignedContentAckTimeout { get; }
        public string ToClientMessageQueueName { get; }
        public string ToClientMessageExchangeName { get; }
        public string ToClientMessageRoutingKey { get; }
        public int ToClientPerQueueTtlMs { get; }
        public TimeSpan RequestedHeartBeat { get; }
        public ushort PrefetchCount { get; }
        public bool PersistentMessages { get; }
        public bool PublisherConfirms { get; }
        public string CytaviaProtoVer { get; }
    }
}
