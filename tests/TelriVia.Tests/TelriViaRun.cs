using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Pelneto.Security.Dl3;
using RabbitMQ.Client;
using Tests.Shared;

// The runs share the vhost's control queue: one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TelriVia.Tests
{
  /// <summary>
  /// One TelriVia.exe run for a test user (certificate in the store, .dl3 with the test vhost) and the
  /// office software's side of its queues: requests to exchange to_csharp, answers from
  /// from_user-USER and control messages from the from_csharp queue (routing key control).
  /// </summary>
  public sealed class TelriViaRun : IDisposable
  {
    private const string VHost = "telrivia-test", User = "telrivia-test", Password = "telrivia-pw";
    private readonly IConnection _connection;
    private readonly IChannel _channel;
    private Task<(int, string)> _program;

    public string Root { get; } = Path.Combine(Path.GetTempPath(), "telrivia-" + Guid.NewGuid().ToString("N"));
    public string UserId { get; private set; }
    public string IpcAddress { get; private set; }

    public TelriViaRun()
    {
      Directory.CreateDirectory(Path.Combine(Root, "data"));
      Rabbit.EnsureVhost(VHost, User, Password);
      UserId = "9" + new Random().Next(100000000, 999999999) + "1";
      TestCertificate.Install("CN=Test Korisnik, SERIALNUMBER=" + UserId);
      var written = Dl3SecretsWriter.WriteTo(Path.Combine(Root, "data", "secrets_" + UserId), "127.0.0.1", Rabbit.Port.ToString(), "false",
        "", "", "", "", "", "", "", "", VHost, User, Password, "", "", "Test Korisnik", UserId);
      if (written.Failure) throw new InvalidOperationException(written.Error);
      _connection = new ConnectionFactory { HostName = "127.0.0.1", Port = Rabbit.Port, VirtualHost = VHost, UserName = User, Password = Password }
        .CreateConnectionAsync().GetAwaiter().GetResult();
      _channel = _connection.CreateChannelAsync().GetAwaiter().GetResult();
      // Control messages of earlier runs are not ours.
      _channel.ExchangeDeclareAsync("from_csharp", "topic", true).GetAwaiter().GetResult();
      _channel.QueueDeclareAsync("from_csharp", false, false, false).GetAwaiter().GetResult();
      _channel.QueueBindAsync("from_csharp", "from_csharp", "control").GetAwaiter().GetResult();
      _channel.QueuePurgeAsync("from_csharp").GetAwaiter().GetResult();
    }

    /// <summary>Starts TelriVia.exe (certification environment, no ping) and waits for its Login.</summary>
    public JObject Start()
    {
      // The answer queue as TelriVia declares it when it answers (not durable, not auto-deleted).
      _channel.QueueDeclareAsync("from_user-" + UserId, false, false, false).GetAwaiter().GetResult();
      _channel.QueueBindAsync("from_user-" + UserId, "from_csharp", UserId).GetAwaiter().GetResult();
      var port = FreePort();
      IpcAddress = "127.0.0.1:" + port;
      var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelriVia.exe");
      _program = Task.Run(() => ProgramRun.Start(Root, "mono", $"\"{exe}\" -a {IpcAddress} -m 127.0.0.1:{FreePort()} -s station-1 -M {UserId} -e c -P -n 4 -d \"{Path.Combine(Root, "data")}\" -l \"{Path.Combine(Root, "logs")}\""));
      var login = Control("Login");
      // Login goes out before TelriVia declares (and purges) its request queue: wait for its consumer.
      for (var i = 0; i < 300 && Consumers("to_user-" + UserId) < 1; i++)
        Thread.Sleep(100);
      return login;
    }

    private uint Consumers(string queue)
    {
      using (var probe = _connection.CreateChannelAsync().GetAwaiter().GetResult())
      {
        try
        {
          return probe.QueueDeclarePassiveAsync(queue).GetAwaiter().GetResult().ConsumerCount;
        }
        catch (RabbitMQ.Client.Exceptions.OperationInterruptedException)
        {
          return 0;
        }
      }
    }

    /// <summary>Publishes a request as the office software does: its CLR type (in TelriVia's assembly) in the type header.</summary>
    public void Send(string type, object request)
    {
      var props = new BasicProperties { Type = type + ", TelriVia", DeliveryMode = DeliveryModes.Transient };
      var body = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(request));
      _channel.BasicPublishAsync("to_csharp", UserId, false, props, body).AsTask().GetAwaiter().GetResult();
    }

    /// <summary>The next answer for this user (queue from_user-USER), with its type header.</summary>
    public (string, JObject) Answer(int seconds = 40) => Next("from_user-" + UserId, null, seconds);

    /// <summary>The next control message of the given type (Login, Logout, Problem) for this user.</summary>
    public JObject Control(string type, int seconds = 30) => Next("from_csharp", type, seconds).Item2;

    /// <summary>Waits for the program to end; its exit code and output.</summary>
    public (int, string) Exit() => _program.GetAwaiter().GetResult();

    private (string, JObject) Next(string queue, string type, int seconds)
    {
      var until = DateTime.UtcNow.AddSeconds(seconds);
      while (DateTime.UtcNow < until)
      {
        if (_program != null && _program.IsCompleted && queue != "from_csharp")
          break;
        var got = _channel.BasicGetAsync(queue, true).GetAwaiter().GetResult();
        if (got == null)
        {
          Thread.Sleep(100);
          continue;
        }
        var message = JObject.Parse(Encoding.UTF8.GetString(got.Body.ToArray()));
        if ((type == null || got.BasicProperties.Type == type) && (string)message["UserId"] == UserId)
          return (got.BasicProperties.Type, message);
      }
      throw new TimeoutException($"nothing on {queue} ({type}); program: {(_program.IsCompleted ? _program.Result.Item2 : "running")}");
    }

    private static int FreePort()
    {
      var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
      probe.Start();
      var port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      return port;
    }

    public void Dispose()
    {
      // A test that failed half way leaves the program running: ask it to quit.
      if (_program != null && !_program.IsCompleted)
      {
        Send("Pelneto.Rabbit.ActionRequest", new { ServerId = "dispose", Action = "Quit", Data = "0", UserId });
        _program.ContinueWith(t => t.Exception).Wait(20000);
      }
      _channel.Dispose();
      _connection.Dispose();
      try { Directory.Delete(Root, true); } catch (IOException) { }
    }
  }
}
