using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Easy.MessageHub;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelneto.Ipc;
using Pelneto.IpcServer;
using Pelneto.Log;
using Pelneto.Security.Dl3;
using RabbitMQ.Client;
using Tests.Shared;
using Xunit;

namespace SolteVex.Tests
{
  /// <summary>
  /// One SolteVex.exe run in a temp root (root/data holds the .dl3 and DataPath), logged in to its own
  /// vhost with a test certificate (-M): the test is the office software on RabbitMQ (from_csharp is read
  /// through its own queue, to_csharp written) and SyreLia on the IPC (manager server on a free port).
  /// </summary>
  internal sealed class SignerRun : IDisposable
  {
    /// <summary>Own per run, so the store's certificate, the .dl3 and the queues are this run's.</summary>
    public string UserId { get; } = "230" + new Random(Guid.NewGuid().GetHashCode()).Next(10000000, 99999999);
    private const string Vhost = "soltevex-tests";
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "soltevex-" + Guid.NewGuid().ToString("N"));
    public string DataPath => Path.Combine(Root, "data", "SolteVex", UserId);
    public string CertPem { get; }
    public SyreLiaMessageServer Manager { get; }
    public BlockingCollection<CytaviaMessage> ManagerMessages { get; } = new BlockingCollection<CytaviaMessage>();
    private readonly CancellationTokenSource _cts = new CancellationTokenSource();
    private readonly IConnection _connection;
    private readonly IChannel _channel;
    private readonly string _officeQueue;
    private Task<(int, string)> _run;
    private readonly ProgramLock _programLock = ProgramLock.Run("SolteVex");

    public SignerRun()
    {
      Directory.CreateDirectory(Path.Combine(Root, "data"));
      var cert = TestCertificate.Install("CN=SolteVex Tester, SERIALNUMBER=" + UserId);
      CertPem = Path.Combine(Root, "signer.pem");
      File.WriteAllText(CertPem, "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(cert.RawData, Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----\n");
      Rabbit.EnsureVhost(Vhost, "soltevex", "soltevex-pw");
      Assert.True(Dl3SecretsWriter.WriteTo(Path.Combine(Root, "data", "soltevex_" + UserId), new Dictionary<string, string>
      {
        [Dl3SecretConvention.RmqServer] = "127.0.0.1", [Dl3SecretConvention.RmqPort] = "5672",
        [Dl3SecretConvention.RmqUseAmqps] = Dl3SecretConvention.Bool2String(false),
        [Dl3SecretConvention.SignerVHost] = Vhost, [Dl3SecretConvention.User] = "soltevex",
        [Dl3SecretConvention.Password] = "soltevex-pw", [Dl3SecretConvention.UserId] = UserId
      }).Success);

      var factory = new ConnectionFactory { HostName = "127.0.0.1", VirtualHost = Vhost, UserName = "soltevex", Password = "soltevex-pw" };
      _connection = factory.CreateConnectionAsync().GetAwaiter().GetResult();
      _channel = _connection.CreateChannelAsync().GetAwaiter().GetResult();
      _channel.ExchangeDeclareAsync("from_csharp", ExchangeType.Topic, true).GetAwaiter().GetResult();
      _channel.ExchangeDeclareAsync("to_csharp", ExchangeType.Topic, true).GetAwaiter().GetResult();
      _officeQueue = _channel.QueueDeclareAsync("", false, true, true).GetAwaiter().GetResult().QueueName;
      _channel.QueueBindAsync(_officeQueue, "from_csharp", "#").GetAwaiter().GetResult();
      // A to_user queue left over from an earlier run would hand SolteVex its messages.
      _channel.QueueDeleteAsync("to_user-" + UserId).GetAwaiter().GetResult();

      var hub = new MessageHub();
      hub.Subscribe<CytaviaMessage>(ManagerMessages.Add);
      Manager = new SyreLiaMessageServer(hub, new NullLogger(), "SyreLia", "run-test", Process.GetCurrentProcess().Id, FreePort(), _cts.Token);
      Manager.Start();
    }

    /// <summary>mono SolteVex.exe as SyreLia starts it (-M user, own IPC port, manager address, -Q ack wait).</summary>
    public void Start(string extraArgs = "")
    {
      var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SolteVex.exe");
      var args = $"\"{exe}\" -s station01 -M {UserId} -n 4 -d \"{Path.Combine(Root, "data")}\" -l \"{Path.Combine(Root, "logs")}\" " +
                 $"-a 127.0.0.1:{FreePort()} -m {Manager.MyAddress.Replace("tcp://", "")} -P {extraArgs}";
      _run = Task.Run(() => ProgramRun.Start(Root, "mono", args));
    }

    /// <summary>Waits (bounded) for the run to end; its exit code and output.</summary>
    public (int, string) Exit()
    {
      Assert.True(_run.Wait(30000), "SolteVex did not stop");
      return _run.Result;
    }

    /// <summary>Publishes a message to SolteVex's queue, typed as EasyNetQ's legacy conventions name it.</summary>
    public void Send(string type, object body)
    {
      var props = new BasicProperties { Type = $"SolteVex.{type}:SolteVex" };
      var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
      _channel.BasicPublishAsync("to_csharp", UserId, false, props, bytes).AsTask().GetAwaiter().GetResult();
    }

    /// <summary>The next message SolteVex published (its AMQP type and JSON body), or nulls after the wait.</summary>
    public (string Type, string RoutingKey, JObject Body) Receive(int waitMs = 15000)
    {
      var sw = Stopwatch.StartNew();
      while (sw.ElapsedMilliseconds < waitMs)
      {
        var r = _channel.BasicGetAsync(_officeQueue, true).GetAwaiter().GetResult();
        if (r != null)
          return (r.BasicProperties.Type, r.RoutingKey, JObject.Parse(Encoding.UTF8.GetString(r.Body.ToArray())));
        Thread.Sleep(20);
      }
      return (null, null, null);
    }

    public JObject Receive(string type)
    {
      var m = Receive();
      Assert.True(type == m.Type, type + " expected, got " + m.Type + ": " + m.Body);
      return m.Body;
    }

    /// <summary>Sends a header for a file of the given size, parts of 10 bytes; its ack's error code.</summary>
    public string Header(string id, string name, int size, string userId = null, string currentTs = null)
    {
      Send("SignRequestHeader", new { Id = id, Name = name, UserId = userId ?? UserId, CurrentTs = currentTs ?? DateTime.UtcNow.ToString("o"),
        Size = size.ToString(), PartSize = "10" });
      return (string)Receive("SignRequestHeaderAck")["ErrorCode"];
    }

    /// <summary>Sends a part with the hash of its bytes; its ack's error code.</summary>
    public string Part(string id, string part, string data)
    {
      var bytes = Encoding.UTF8.GetBytes(data);
      Send("SignRequestContent", new { Id = id, Part = part, Data = Convert.ToBase64String(bytes), Hash = Sha256(bytes) });
      return (string)Receive("SignRequestContentAck")["ErrorCode"];
    }

    public static string Sha256(byte[] data)
    {
      using (var sha = System.Security.Cryptography.SHA256.Create())
        return BitConverter.ToString(sha.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
    }

    private static int FreePort()
    {
      var l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      int port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return port;
    }

    public void Dispose()
    {
      // A test that failed midway still stops its SolteVex (one instance at a time runs).
      if (_run != null && !_run.IsCompleted)
      {
        Manager.SendStop();
        _run.Wait(15000);
      }
      _cts.Cancel();
      Manager.Dispose();
      _channel.Dispose();
      _connection.Dispose();
      try { Directory.Delete(Root, true); } catch (IOException) { }
      _programLock.Dispose();
    }
  }
}
