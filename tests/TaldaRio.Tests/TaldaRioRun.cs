using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Easy.MessageHub;
using HealthServices;
using Pelneto.Core;
using Pelneto.IpcServer;
using Pelneto.Log;
using Pelneto.Security.Dl3;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using Tests.Shared;
using Xunit;

// One run at a time: each starts TaldaRio.exe, openssl, certmgr and rabbitmqctl, and Mono's test host
// crashed (SIGSEGV in native code) when four runs started together.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TaldaRio.Tests
{
  /// <summary>
  /// One TaldaRio.exe run in a temp root: its own RabbitMQ vhost and login (written to the .dl3),
  /// the user's certificate in Mono's store (-M), the HealthServices stand-in for -u (HTTP) and -r
  /// (HTTPS, asking for the client certificate), and
  /// SyreLia's IPC server for -m. The test plays the office software through Office.
  /// </summary>
  internal sealed class TaldaRioRun : IDisposable
  {
    public const string UserId = "98765432109";
    private static readonly Lazy<bool> Certificate = new Lazy<bool>(() =>
      TestCertificate.Install("CN=TaldaRio Test " + UserId + ", SERIALNUMBER=" + UserId) != null);

    /// <summary>
    /// The stand-in's HTTPS certificate (CN=localhost), made once in the temp folder and added to
    /// Mono's user trust stores (the legacy one by certmgr, the BTLS one as a hashed PEM file) so that
    /// the program's own certificate check passes.
    /// </summary>
    private static readonly Lazy<X509Certificate2> ServerCertificate = new Lazy<X509Certificate2>(() =>
    {
      var folder = Path.Combine(Path.GetTempPath(), "taldario-tls");
      var pem = Path.Combine(folder, "c.pem");
      if (!File.Exists(Path.Combine(folder, "c.pfx")))
      {
        Directory.CreateDirectory(folder);
        Tool.Run("openssl", $"req -x509 -newkey rsa:2048 -sha256 -days 3650 -nodes -keyout {folder}/k.pem -out {pem} -subj \"/CN=localhost/O=TaldaRio Tests\"");
        Tool.Run("openssl", $"pkcs12 -export -out {folder}/c.pfx -inkey {folder}/k.pem -in {pem} -passout pass:x -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
        Assert.Equal(0, Tool.Run("certmgr", $"-add -c Trust {pem}").Item1);
        var btls = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "new-certs", "Trust");
        Directory.CreateDirectory(btls);
        File.Copy(pem, Path.Combine(btls, Tool.Run("openssl", $"x509 -in {pem} -noout -subject_hash").Item2.Trim() + ".0"), true);
      }

      return new X509Certificate2(Path.Combine(folder, "c.pfx"), "x");
    });

    private readonly string _vhost = "taldario-" + Guid.NewGuid().ToString("N");
    private readonly CancellationTokenSource _cts = new CancellationTokenSource();
    private readonly SyreLiaMessageServer _manager;
    private Task<(int, string)> _program;

    public string Root { get; } = Path.Combine(Path.GetTempPath(), "taldario-" + Guid.NewGuid().ToString("N"));
    public string Data => Path.Combine(Root, "data");
    public string Cache => Path.Combine(Data, "TaldaRio", UserId, "cache");
    public string Services => Path.Combine(Root, "services");
    public HealthServer Health { get; }
    public HttpsFront Https { get; }
    public Office Office { get; private set; }

    public TaldaRioRun()
    {
      Assert.True(Certificate.Value);
      Directory.CreateDirectory(Data);
      Rabbit.EnsureVhost(_vhost, "taldario", "taldario-pass");
      var dl3 = new Dictionary<string, string>
      {
        [Dl3SecretConvention.RmqServer] = "127.0.0.1",
        [Dl3SecretConvention.RmqPort] = Rabbit.Port.ToString(),
        [Dl3SecretConvention.RmqUseAmqps] = "false",
        [Dl3SecretConvention.CezihWsVHost] = _vhost,
        [Dl3SecretConvention.User] = "taldario",
        [Dl3SecretConvention.Password] = "taldario-pass",
        [Dl3SecretConvention.UserId] = UserId,
        [Dl3SecretConvention.DlVersion] = Dl3SecretConvention.SecretsVersion,
      };
      Assert.True(Dl3SecretsWriter.WriteTo(Path.Combine(Data, "taldario-" + UserId + ".dl3"), dl3).Success);
      Health = new HealthServer(0, Services);
      Health.Start();
      Https = new HttpsFront(ServerCertificate.Value, Health.Port);
      _manager = new SyreLiaMessageServer(new MessageHub(), new NullLogger(), "SyreLia", "run-m",
        System.Diagnostics.Process.GetCurrentProcess().Id, FreePort(), _cts.Token);
      _manager.Start();
    }

    public string HealthData(string service) => Path.Combine(Services, service);

    /// <summary>Starts TaldaRio.exe as SyreLia does (-P: no ping) and waits for its Login and Ready.</summary>
    public JsonElement Start(string extraArgs = "")
    {
      Office?.Dispose();
      Office = new Office(_vhost, UserId);
      var exe = new Uri(typeof(TaldaRio.CallCentre).Assembly.CodeBase).LocalPath;
      var args = $"\"{exe}\" -s test-station -M {UserId} -c taldario -d \"{Data}\" -l \"{Path.Combine(Root, "logs")}\" " +
                 $"-u {Health.BaseUri}cezihws -r https://localhost:{Https.Port}/racizv -a 127.0.0.1:{FreePort()} " +
                 $"-m {_manager.MyAddress.Replace("tcp://", string.Empty)} -P -n 5 {extraArgs}";
      _program = Task.Run(() => ProgramRun.Start(Root, "mono", args));
      var login = Office.Next("Login", 40000);
      Office.Next("Ready");
      return login;
    }

    /// <summary>SyreLia's IPC quit; the program sends Logout and ends. Its exit code and output.</summary>
    public (int, string) Quit()
    {
      _manager.SendStop(new HashSet<CytaviaService> { CytaviaService.TaldaRio });
      Assert.True(_program.Wait(30000), "TaldaRio.exe did not end after quit");
      Office.Next("Logout");
      return _program.Result;
    }

    public void Dispose()
    {
      if (_program != null && !_program.IsCompleted)
      {
        _manager.SendStop(new HashSet<CytaviaService> { CytaviaService.TaldaRio });
        if (_program.Wait(30000))
        {
          File.WriteAllText(Path.Combine(Root, "output.txt"), _program.Result.Item2);
        }
      }

      Office?.Dispose();
      _cts.Cancel();
      _manager.Dispose();
      Https.Dispose();
      Health.Dispose();
      Tool.Run("rabbitmqctl", $"delete_vhost \"{_vhost}\"");
    }

    private static int FreePort()
    {
      var probe = new TcpListener(IPAddress.Loopback, 0);
      probe.Start();
      var port = ((IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      return port;
    }
  }

  /// <summary>
  /// The office software on the bus: it reads what TaldaRio sends to "from_csharp" (routing keys the
  /// user id and "control") and sends to "to_csharp" with the user id, JSON bodies typed by class name.
  /// </summary>
  internal sealed class Office : IDisposable
  {
    private readonly IConnection _connection;
    private readonly IChannel _channel;
    private readonly string _userId;
    private readonly BlockingCollection<(string Type, JsonElement Body)> _received = new BlockingCollection<(string, JsonElement)>();
    private readonly List<(string Type, JsonElement Body)> _skipped = new List<(string, JsonElement)>();

    public Office(string vhost, string userId)
    {
      _userId = userId;
      var factory = new ConnectionFactory { HostName = "127.0.0.1", Port = Rabbit.Port, VirtualHost = vhost, UserName = "taldario", Password = "taldario-pass" };
      _connection = factory.CreateConnectionAsync().GetAwaiter().GetResult();
      _channel = _connection.CreateChannelAsync().GetAwaiter().GetResult();
      _channel.ExchangeDeclareAsync("from_csharp", "topic", true, false).GetAwaiter().GetResult();
      var queue = _channel.QueueDeclareAsync("office-" + Guid.NewGuid().ToString("N"), false, true, true).GetAwaiter().GetResult().QueueName;
      _channel.QueueBindAsync(queue, "from_csharp", userId).GetAwaiter().GetResult();
      _channel.QueueBindAsync(queue, "from_csharp", "control").GetAwaiter().GetResult();
      var consumer = new AsyncEventingBasicConsumer(_channel);
      consumer.ReceivedAsync += (s, e) =>
      {
        _received.Add((e.BasicProperties.Type, JsonDocument.Parse(e.Body).RootElement.Clone()));
        return Task.CompletedTask;
      };
      _channel.BasicConsumeAsync(queue, true, consumer).GetAwaiter().GetResult();
    }

    public void Send(object message)
    {
      var properties = new BasicProperties { Type = message.GetType().Name };
      _channel.BasicPublishAsync("to_csharp", _userId, false, properties, JsonSerializer.SerializeToUtf8Bytes(message, message.GetType()))
        .AsTask().GetAwaiter().GetResult();
    }

    /// <summary>The next message of that type (others are kept for later calls); fails after the wait.</summary>
    public JsonElement Next(string type, int waitMs = 20000)
    {
      var kept = _skipped.FindIndex(m => m.Type == type);
      if (kept >= 0)
      {
        var message = _skipped[kept];
        _skipped.RemoveAt(kept);
        return message.Body;
      }

      var until = DateTime.UtcNow.AddMilliseconds(waitMs);
      while (_received.TryTake(out var message, Math.Max(0, (int)(until - DateTime.UtcNow).TotalMilliseconds)))
      {
        if (message.Type == type)
        {
          return message.Body;
        }

        _skipped.Add(message);
      }

      throw new Xunit.Sdk.XunitException($"no {type} within {waitMs} ms; got: {string.Join(", ", _skipped.Select(m => m.Type))}");
    }

    public void Dispose()
    {
      _channel.Dispose();
      _connection.Dispose();
    }
  }

  internal static class JsonExtensions
  {
    public static string S(this JsonElement e, string name) => e.GetProperty(name).GetString();
  }
}
