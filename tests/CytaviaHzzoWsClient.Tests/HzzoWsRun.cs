/*
 * Builds an isolated environment in which tests run CytaviaHzzoWsClient.exe for real and drive it.
 * The constructor prepares everything before the program starts: a temp root, a RabbitMQ vhost and
 * user named after a random UserId, a test certificate, the secrets file, the local HealthServer,
 * and an IPC server whose messages are queued in ManagerMessages. Start launches the program under
 * mono and blocks until it reports ready. Ask then sends RPC requests over the bus, while
 * ManagerStop and Exit end the run. Dispose tears everything down, first asking a still running
 * program to quit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using CytaviaHzzoWsService;
using Easy.MessageHub;
using EasyNetQ;
using HealthServices;
using Microsoft.Extensions.DependencyInjection;
using Pelneto.Core;
using Pelneto.Ipc;
using Pelneto.IpcServer;
using Pelneto.Log;
using Pelneto.Security.Dl3;
using Tests.Shared;
using Xunit;

namespace CytaviaHzzoWsClient.Tests
{
  /// <summary>
  /// One run of CytaviaHzzoWsClient.exe in its own temp root: a user certificate (-M) in Mono's store, the
  /// .dl3 with the login to an own vhost, the HealthServices stand-in, SyreLia's IPC server (-m), and the
  /// office side's EasyNetQ bus.
  /// </summary>
  internal sealed class HzzoWsRun : IDisposable
  {
    /// <summary>
    /// Cancelled in Dispose; the same token is handed to the IPC server.
    /// </summary>
    private readonly CancellationTokenSource _cts = new CancellationTokenSource();
    private readonly HealthServer _health;
    private readonly SyreLiaMessageServer _manager;
    private readonly ServiceProvider _bus;
    private readonly X509Certificate2 _certificate;
    private readonly string _vhost;
    /// <summary>
    /// Stays null until Start runs, so Exit must not be called before Start; Dispose checks for
    /// null.
    /// </summary>
    private Task<(int, string)> _program;

    public string Root { get; } = Path.Combine(Path.GetTempPath(), "hzzows-" + Guid.NewGuid().ToString("N"));
    public string Data => Path.Combine(Root, "data");
    /// <summary>
    /// "9", then 8 digits, then 2 digits, which makes 11 digits, e.g. 12345678 and 42 give
    /// "91234567842". The same id names the vhost, the broker user and password, the certificate's
    /// SERIALNUMBER and the secrets file, so parallel runs never collide.
    /// </summary>
    public string UserId { get; } = "9" + new Random().Next(10000000, 99999999) + new Random().Next(10, 99);
    public Uri HealthUri => _health.BaseUri;
    /// <summary>
    /// WaitFor takes messages out of this queue, so a message it skips is lost to later waits.
    /// </summary>
    public BlockingCollection<CytaviaMessage> ManagerMessages { get; } = new BlockingCollection<CytaviaMessage>();

    public HzzoWsRun()
    {
      Directory.CreateDirectory(Data);
      _vhost = "hzzows.test-" + UserId;
      // The vhost and its login must exist before the secrets file and the bus below refer to
      // them.
      Rabbit.EnsureVhost(_vhost, "hzzows-" + UserId, "pw" + UserId);
      _certificate = TestCertificate.Install("CN=Test Lijecnik, SERIALNUMBER=" + UserId);
      // The secrets file sits at Data/UserId and is given the same host, port, vhost, user and
      // password that the office-side bus uses.
      Assert.True(Dl3SecretsWriter.WriteTo(Path.Combine(Data, UserId), "127.0.0.1", Rabbit.Port.ToString(), "false", "", "", "",
        "", _vhost, "", "", "", "", "hzzows-" + UserId, "pw" + UserId, "", "", "Test Lijecnik", UserId).Success);
      // Port 0 is passed here; Start reads the port actually in use from Port and BaseUri.
      _health = new HealthServer(0, Path.Combine(Root, "health"));
      _health.Start();
      var hub = new MessageHub();
      // The subscription is made before the IPC server starts, so a message sent right away is not
      // missed.
      hub.Subscribe<CytaviaMessage>(ManagerMessages.Add);
      _manager = new SyreLiaMessageServer(hub, new NullLogger(), "SyreLia", "run-m", Process.GetCurrentProcess().Id, FreePort(), _cts.Token);
      _manager.Start();
      var services = new ServiceCollection();
      // The connection string repeats the vhost and login created above.
      services.AddEasyNetQ($"host=127.0.0.1;port={Rabbit.Port};virtualHost={_vhost};username=hzzows-{UserId};password=pw{UserId};timeout=20");
      _bus = services.BuildServiceProvider();
    }

    /// <summary>The folder where the stand-in service at path keeps its data.</summary>
    public string HealthData(string path) => Path.Combine(Root, "health", path.Trim('/'));

    /// <summary>Starts the program (-w mode) and waits until it tells SyreLia it is ready.</summary>
    public void Start(string mode)
    {
      // The program is expected next to the test assembly.
      var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CytaviaHzzoWsClient.exe");
      _program = Task.Run(() => ProgramRun.Start(Root, "mono",
        $"\"{exe}\" -w {mode} -s station01 -n 4 -e c -M {UserId} -d \"{Data}\" -l \"{Path.Combine(Root, "logs")}\" -P " +
        $"-a 127.0.0.1:{FreePort()} -m {_manager.MyAddress.Replace("tcp://", "")} -u {HealthUri}osiginfo-3 -o https://127.0.0.1:{_health.Port}/InfoOthers/InfoOthers.svc"));
      // "stop" also ends the wait, so a failed start does not block for the full 60 s; the
      // assertion then shows the program's output if it has already exited.
      var ready = WaitFor(m => m.MsgType == "ready" || m.MsgType == "stop", 60000);
      Assert.True(ready?.MsgType == "ready", "not ready: " + (_program.IsCompleted ? _program.Result.Item2 : ready?.MsgType));
    }

    public HzzoWsResponse Ask(string op, params string[] parameters)
    {
      var request = new HzzoWsRequest { Op = op, Params = parameters, t = DateTime.UtcNow.ToString("o") };
      return _bus.GetRequiredService<IBus>().Rpc.RequestAsync<HzzoWsRequest, HzzoWsResponse>(request).GetAwaiter().GetResult();
    }

    /// <summary>SyreLia tells the program to quit (IPC).</summary>
    public void ManagerStop() => _manager.SendStop(new HashSet<CytaviaService> { CytaviaService.CytaviaHzzoWsClient });

    /// <summary>Waits for the program to end; its exit code and output.</summary>
    public (int, string) Exit()
    {
      Assert.True(_program.Wait(30000), "the program did not end");
      return _program.Result;
    }

    public CytaviaMessage WaitFor(Func<CytaviaMessage, bool> match, int ms = 10000)
    {
      var sw = Stopwatch.StartNew();
      // The remaining time is recomputed on every pass, so the whole wait never exceeds ms.
      // Math.Max keeps the timeout from going negative, since TryTake treats -1 as wait forever
      // and throws on other negatives. Null means no match arrived in time.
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
        // Failures here are swallowed so that the teardown below always runs.
        try { Ask("quit"); _program.Wait(30000); } catch (Exception) { }
      }
      _cts.Cancel();
      _bus.DisposeAsync().AsTask().Wait(10000);
      _manager.Dispose();
      _health.Dispose();
      // Removes the certificate the constructor installed in the CurrentUser My store.
      var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
      store.Open(OpenFlags.ReadWrite);
      store.Remove(_certificate);
      store.Close();
      // The vhost and user are deleted only after the bus connection is disposed.
      Tool.Run("rabbitmqctl", $"delete_vhost \"{_vhost}\"");
      Tool.Run("rabbitmqctl", $"delete_user \"hzzows-{UserId}\"");
      try { Directory.Delete(Root, true); } catch (IOException) { }
    }

    private static int FreePort()
    {
      // The OS picks a free port; the listener releases it before returning, so the caller binds
      // it again later.
      var l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      int port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return port;
    }
  }
}
