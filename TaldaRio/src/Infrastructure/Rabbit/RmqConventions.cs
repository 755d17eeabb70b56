/*
 * Holds one fixed set of bus names and timings for a station and user. The constructor assigns
 * every value once and all properties are get-only, so an instance never changes after it is
 * built. Only the station id, product name, runtime environment and user id come from the caller;
 * every other setting is the same for all instances.
 */
using System;
using Pelneto.Core;

namespace TaldaRio.Infrastructure.Rabbit;

/// <summary>
/// Names and timings of TaldaRio's bus traffic: control messages go to "from_csharp" with routing
/// key "control", data to "from_csharp" with the user id; the station consumes "to_user-&lt;userId&gt;"
/// bound to "to_csharp" with the user id.
/// </summary>
public class RmqConventions : IRmqConventions
{
    public RmqConventions(string stationId, string productName, RuntimeEnvironment runtimeEnvironment, string userId)
    {
        StationId = stationId;
        ProductName = productName;
        // Keeps the text form of the runtime environment rather than the value itself, so
        // RunEnvironment is always a string.
        RunEnvironment = runtimeEnvironment.ToString();
        ToServerControlExchangeName = "from_csharp";
        ToServerControlExchangeDurable = true;
        ToServerControlRoutingKey = "control";
        // Control and data messages use the same exchange name and durability, so the routing key
        // ("control" versus the user id) is the only thing that tells them apart on that exchange.
        ToServerMessageExchangeName = "from_csharp";
        ToServerMessageExchangeDurable = true;
        ToServerMessageRoutingKey = userId;
        ToServerMessageExpirationTimeout = 60000;
        ToClientMessageExchangeName = "to_csharp";
        // With user id "u7" the queue is "to_user-u7". A null user id gives "to_user-", because
        // interpolation writes null as empty, while both user-id routing keys stay null.
        ToClientMessageQueueName = $"to_user-{userId}";
        ToClientMessageQueueDurable = true;
        ToClientMessageQueueAutoDelete = false;
        ToClientMessageRoutingKey = userId;
        ToClientMessageExpirationTimeout = 60000;
        WaitOeHeaderAck = 5000;
        WaitOeContentAck = 5000;
        WaitToStopConsuming = 3;
        RequestedHeartBeat = TimeSpan.FromSeconds(10);
        PrefetchCount = 3;
        PersistentMessages = false;
        PublisherConfirms = true;
        CytaviaProtoVer = "24.12.01";
    }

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
    public ushort PrefetchCount { get; }
    public bool PersistentMessages { get; }
    public bool PublisherConfirms { get; }
    public string CytaviaProtoVer { get; }
}
