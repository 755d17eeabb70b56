using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Easy.MessageHub;
using HealthServices;
using Pelneto.CezdlihStorage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelneto.Ipc;
using Pelneto.IpcServer;
using Pelneto.Log;
using Pelneto.Security.Dl3;
using RabbitMQ.Client;
using Tests.Shared;
using Xunit;

namespace SolriVik.Tests
{
  /// <summary>
  /// One run of SolriVik.exe in its own temp root: a user certificate (-M) in Mono's store, the .dl3
  /// with the login to an own vhost, the HealthServices stand-in, SyreLia's IPC server (-m), and the
  /// office side on the exchanges SolriVik uses (to_csharp in, from_csharp out).
  /// </summary>
  internal sealed class SolriVikRun : IDisposable
  {
    private readonly CancellationTokenSource _cts = new CancellationTokenSource();
    private readonly HealthServer _health;
    private readonly SyreLiaMessageServer _manager;
    private readonly IConnection _connection;
    private readonly IChannel _channel;
    private Task<(int, string)> _program;

    public string Root { get; } = Path.Combine(Path.GetTempPath(), "solrivik-" + Guid.NewGuid().ToString("N"));
    public string Data => Path.Combine(Root, "data");
    public string UserId { get; } = "8" + new Random().Next(100000000, 999999999) + "1";
    public Uri HealthUri => _health.BaseUri;
    public BlockingCollection<CytaviaMessage> ManagerMessages { get; } = new BlockingCollection<CytaviaMessage>();
    private readonly StringWriter _healthLog = new StringWriter();
    private readonly TextWriter _healthLogSync;
    /// <summary>One line per call the stand-in served: "METHOD /path?query -> status".</summary>
    public string HealthCalls { get { lock (_healthLogSync) return _healthLog.ToString(); } }

    /// <summary>SolriVik's own store (LiteDB) in its data folder, opened as the program opens it.</summary>
    public CezdlihRepository Storage()
    {
      var storage = new CezdlihRepository(null, new NullLogger(),
        "1M", 3, Path.Combine(Data, "SolriVik", UserId), "CezdlihStorage", "messages", "<storage-encryption-password>");
      Assert.True(storage.Init().Success);
      return storage;
    }

    /// <summary>https: the stand-in serves HTTPS with a certificate of its own (CN under home.arpa, a name the program's validator takes).</summary>
    public SolriVikRun(bool https = false)
    {
      Directory.CreateDirectory(Data);
      var vhost = "solrivik.test-" + UserId;
      var user = "solrivik-" + UserId;
      Rabbit.EnsureVhost(vhost, user, "pw" + UserId);
      TestCertificate.Install("CN=Test Lijecnik, SERIALNUMBER=" + UserId);
      Assert.True(Dl3SecretsWriter.WriteTo(Path.Combine(Data, UserId), "127.0.0.1", Rabbit.Port.ToString(), "false", "", "", "",
        "", "", "", "", vhost, "", user, "pw" + UserId, "", "", "Test Lijecnik", UserId).Success);
      _health = new HealthServer(0, Path.Combine(Root, "health"), _healthLogSync = TextWriter.Synchronized(_healthLog), https ? TestCertificate.Install("CN=healthservices.home.arpa") : null);
      _health.Start();
      var hub = new MessageHub();
      hub.Subscribe<CytaviaMessage>(ManagerMessages.Add);
      _manager = new SyreLiaMessageServer(hub, new NullLogger(), "SyreLia", "run-m", Process.GetCurrentProcess().Id, FreePort(), _cts.Token);
      _manager.Start();

      // The office side's end of the queues, declared as SolriVik declares them.
      var factory = new ConnectionFactory { HostName = "127.0.0.1", Port = Rabbit.Port, VirtualHost = vhost, UserName = user, Password = "pw" + UserId };
      _connection = factory.CreateConnectionAsync().GetAwaiter().GetResult();
      _channel = _connection.CreateChannelAsync().GetAwaiter().GetResult();
      Declare("to_csharp", "to_user-" + UserId, UserId, true);
      Declare("from_csharp", "from_csharp", "control", false);
      Declare("from_csharp", "from_user-" + UserId, UserId, false);
    }

    /// <summary>The folder where the stand-in service at path keeps its data.</summary>
    public string HealthData(string path) => Path.Combine(Root, "health", path.Trim('/'));

    /// <summary>Starts the program and waits until it tells SyreLia it is ready.</summary>
    public void Start()
    {
      var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SolriVik.exe");
      _program = Task.Run(() => ProgramRun.Start(Root, "mono",
        $"\"{exe}\" -s station01 -n 4 -M {UserId} -d \"{Data}\" -l \"{Path.Combine(Root, "logs")}\" -P " +
        $"-a 127.0.0.1:{FreePort()} -m {_manager.MyAddress.Replace("tcp://", "")} -r {HealthUri}cezdlih -R {HealthUri}evac " +
        $"-E {HealthUri}DohvatListeNarucenihPacijenata -C {HealthUri}COVID-19/Importer.asmx"));
      var ready = WaitFor(m => m.MsgType == "ready" || m.MsgType == "stop", 60000);
      Assert.True(ready?.MsgType == "ready", "not ready: " + (_program.IsCompleted ? _program.Result.Item2 : ready?.MsgType));
    }

    /// <summary>Sends a request to SolriVik as the office software does: the class name as the AMQP type.</summary>
    public void Send(string type, object message)
    {
      var props = new BasicProperties { Type = type };
      var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message));
      _channel.BasicPublishAsync("to_csharp", UserId, false, props, body).AsTask().GetAwaiter().GetResult();
    }

    /// <summary>The next message of that type from SolriVik on a queue (from_user-&lt;user&gt; or from_csharp), or null.</summary>
    public JObject Receive(string queue, string type, int ms = 30000)
    {
      var sw = Stopwatch.StartNew();
      while (sw.ElapsedMilliseconds < ms)
      {
        var got = _channel.BasicGetAsync(queue, true).GetAwaiter().GetResult();
        if (got == null)
        {
          Thread.Sleep(200);
        }
        else if (got.BasicProperties.Type == type)
        {
          return JObject.Parse(Encoding.UTF8.GetString(got.Body.ToArray()));
        }
      }
      return null;
    }

    public string Replies => "from_user-" + UserId;

    /// <summary>SyreLia's "quit" over IPC to the services that told it they started.</summary>
    public void QuitFromManager() => _manager.RequestStop();

    /// <summary>Waits for the program to end; its exit code and output.</summary>
    public (int, string) Exit()
    {
      Assert.True(_program.Wait(60000), "the program did not end");
      return _program.Result;
    }

    public CytaviaMessage WaitFor(Func<CytaviaMessage, bool> match, int ms = 10000)
    {
      var sw = Stopwatch.StartNew();
      while (ManagerMessages.TryTake(out var m, Math.Max(0, ms - (int)sw.ElapsedMilliseconds)))
      {
        if (match(m)) return m;
      }
      return null;
    }

    public void Dispose()
    {
      if (_program != null && !_program.IsCompleted)
      {
        try { Send("ActionRequest", new { Action = "Quit", Data = "0" }); _program.Wait(60000); } catch (Exception) { }
      }
      _cts.Cancel();
      _channel.Dispose();
      _connection.Dispose();
      _manager.Dispose();
      _health.Dispose();
      try { Directory.Delete(Root, true); } catch (Exception) { }
    }

    private void Declare(string exchange, string queue, string key, bool queueDurable)
    {
      _channel.ExchangeDeclareAsync(exchange, "topic", true).GetAwaiter().GetResult();
      _channel.QueueDeclareAsync(queue, queueDurable, false, false).GetAwaiter().GetResult();
      _channel.QueueBindAsync(queue, exchange, key).GetAwaiter().GetResult();
    }

    private static int FreePort()
    {
      var l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      int port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return port;
    }
  }
}
