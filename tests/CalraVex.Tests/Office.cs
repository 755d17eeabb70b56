using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;

namespace CalraVex.Tests
{
  /// <summary>
  /// The office software's side of one vhost: publishes to the to_csharp exchange with the .NET
  /// type name CalraVex dispatches on, and reads what CalraVex publishes on from_csharp.
  /// </summary>
  internal sealed class Office : IDisposable
  {
    public const string FromCsharp = "from_csharp";
    private readonly IConnection _connection;
    private readonly IChannel _channel;
    private readonly List<(string Type, JObject Body)> _received = new List<(string, JObject)>();

    public Office(string vhost, string user, string password)
    {
      var factory = new ConnectionFactory { HostName = "127.0.0.1", VirtualHost = vhost, UserName = user, Password = password };
      _connection = factory.CreateConnectionAsync().GetAwaiter().GetResult();
      _channel = _connection.CreateChannelAsync().GetAwaiter().GetResult();
      _channel.ExchangeDeclareAsync(FromCsharp, ExchangeType.Topic, true).GetAwaiter().GetResult();
      _channel.QueueDeclareAsync(FromCsharp, true, false, false, new Dictionary<string, object> { ["x-message-ttl"] = 600000 }).GetAwaiter().GetResult();
      _channel.QueueBindAsync(FromCsharp, FromCsharp, "#").GetAwaiter().GetResult();
    }

    /// <summary>A message of CalraVex's contracts (namespace CezihContracts in Pelneto.CezihClient), by its EasyNetQ legacy type name.</summary>
    public void Send(string routingKey, string contract, object body)
    {
      var props = new BasicProperties { Type = $"CezihContracts.{contract}:Pelneto.CezihClient", ContentType = "application/json" };
      _channel.BasicPublishAsync("to_csharp", routingKey, true, props, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body))).AsTask().GetAwaiter().GetResult();
    }

    /// <summary>The first message of the type (AMQP type = routing key) that matches, waiting up to the timeout.</summary>
    public JObject Next(string type, TimeSpan timeout, Func<JObject, bool> match = null)
    {
      var until = DateTime.UtcNow + timeout;
      while (true)
      {
        lock (_received)
        {
          var i = _received.FindIndex(r => r.Type == type && (match == null || match(r.Body)));
          if (i >= 0)
          {
            var found = _received[i].Body;
            _received.RemoveAt(i);
            return found;
          }
        }
        var got = _channel.BasicGetAsync(FromCsharp, true).GetAwaiter().GetResult();
        if (got != null)
        {
          lock (_received) _received.Add((got.BasicProperties.Type, JObject.Parse(Encoding.UTF8.GetString(got.Body.ToArray()))));
          continue;
        }
        if (DateTime.UtcNow > until)
          throw new TimeoutException($"no '{type}' from CalraVex; got: " + string.Join(", ", _received.Select(r => r.Type)));
        Thread.Sleep(100);
      }
    }

    public void Dispose()
    {
      _channel.Dispose();
      _connection.Dispose();
    }
  }
}
