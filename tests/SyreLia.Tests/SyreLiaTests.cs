using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using AlmServer;
using Easy.MessageHub;
using Pelneto.CytaviaEvent;
using Pelneto.Core;
using Pelneto.Ipc;
using Pelneto.IpcClient;
using Pelneto.Log;
using Newtonsoft.Json.Linq;
using Pelneto.Security.Dl3;
using RabbitMQ.Client;
using Xunit;

namespace SyreLia.Tests
{
  // SyreLia.exe as a user starts it, against the AlmServer stand-in, starting the installed VallaNia.
  public class SyreLiaTests
  {
    private const int Blocked = -7 & 0xFF;

    [Fact]
    public void StartsWithItsMachineIdLocalConfigAlmSettingsAndMenu()
    {
      using (var run = new SyreLiaRun("VallaNia"))
      {
        // The ALM settings for the station add CytaviaPrint to the services: the menu shows both.
        run.AlmSettings("[manager]\non_start_service_sequence = VallaNia, CytaviaPrint\n");
        run.Start();
        run.WaitLog(@"SyreLiaService menu: VallaNia: \w+ \| CytaviaPrint: \w+ \|\s+\| Podaci s kartice \| Izlaz");
        run.WaitLog("ne postoji instalacija CytaviaPrint.exe");
        var stations = Directory.GetFiles(Path.Combine(run.AlmData, "stations"));
        Assert.Equal(SyreLiaRun.Station, File.ReadAllText(Assert.Single(stations)));
        Assert.Equal(Blocked, run.BlockAndWaitExit());

        // Started again, the machine keeps its id: the ALM server still knows one machine.
        run.Start();
        run.WaitLog("SyreLiaService menu:");
        Assert.Equal(stations, Directory.GetFiles(Path.Combine(run.AlmData, "stations")));
        Assert.Equal(Blocked, run.BlockAndWaitExit());
      }
    }

    [Fact]
    public void ABadCommandLineOrAUserWithNoCertificateEndsWithItsOwnStatus()
    {
      using (var run = new SyreLiaRun("VallaNia"))
      {
        // Each shows its message box, which Return closes.
        run.Start("-n abc");
        Assert.Equal((int)CytaviaExitStatus.BadCommandlineArguments & 0xFF, run.BlockAndWaitExit());
        run.Start("-M 23900000000");
        Assert.Equal((int)CytaviaExitStatus.SuppliedCertificateFailure & 0xFF, run.BlockAndWaitExit());
        // A start whose history store cannot be made ends once its message loop runs.
        Directory.CreateDirectory(Path.Combine(run.Root, "data", "SyreLia"));
        File.WriteAllText(Path.Combine(run.Root, "data", "SyreLia", "history"), "");
        run.Start();
        run.WaitLog("CustomApplicationContext InitAsync:");
        run.BlockAndWaitExit();
      }
    }

    [Fact]
    public void StartsTheInstalledServicesWatchesThemAndStopsThemOnExit()
    {
      // SolteVex (a RabbitMQ service) gets its own IPC port and SyreLia's address from its section.
      using (var run = new SyreLiaRun("VallaNia, SolteVex", $"\n[service:SolteVex]\nmq_port = {SyreLiaRun.FreePort()}\nprogram_args = -m {{manager}}\nservice_check_interval = 1s\n"))
      {
        run.Install("SolteVex");
        var userId = SolteVexUser(run, Directory.CreateDirectory(Path.Combine(run.Root, "data")).FullName);
        run.Start("-M " + userId);

        // VallaNia (review) ends after each report; at the next check it is started again.
        SyreLiaRun.WaitUntil(() => Directory.Exists(Path.Combine(run.AlmData, "review")) && Directory.GetFiles(Path.Combine(run.AlmData, "review")).Length >= 2, "two reviews");
        // SolteVex is started with -M, logs in and tells SyreLia it is ready.
        run.WaitLog("SolteVex poslao start");
        run.WaitLog("SolteVex: Started -> Running");
        // Checked every second, the running SolteVex is seen (under Mono by its command line) and not started again.
        Thread.Sleep(5000);
        var solteVexLog = Assert.Single(Directory.GetFiles(Path.Combine(run.Root, "logs"), "*SolteVex.log"));
        Assert.Contains("-M " + userId, SyreLiaRun.ReadShared(solteVexLog));

        // On exit SolteVex gets quit, logs out and ends.
        Assert.Equal(Blocked, run.BlockAndWaitExit());
        run.WaitLog("quit to: SolteVex");
        SyreLiaRun.WaitUntil(() => SyreLiaRun.ReadShared(solteVexLog).Contains("SolteVex kraj OK"), "SolteVex end");
      }
    }

    /// <summary>
    /// A user for SolteVex: the certificate (-M), the vhost with the office software's exchanges and a
    /// queue reading what SolteVex sends, and its .dl3 written into dl3Folder.
    /// </summary>
    private static string SolteVexUser(SyreLiaRun run, string dl3Folder)
    {
      var userId = "231" + new Random(Guid.NewGuid().GetHashCode()).Next(10000000, 99999999);
      global::Tests.Shared.TestCertificate.Install("CN=SyreLia Tester, SERIALNUMBER=" + userId);
      global::Tests.Shared.Rabbit.EnsureVhost("syrelia-tests", "syrelia", "syrelia-pw");
      // The office software's side: the exchanges SolteVex logs in through, a queue that reads what it sends.
      var factory = new ConnectionFactory { HostName = "127.0.0.1", VirtualHost = "syrelia-tests", UserName = "syrelia", Password = "syrelia-pw" };
      var connection = factory.CreateConnectionAsync().GetAwaiter().GetResult();
      run.OnDispose(connection);
      var channel = connection.CreateChannelAsync().GetAwaiter().GetResult();
      channel.ExchangeDeclareAsync("from_csharp", ExchangeType.Topic, true).GetAwaiter().GetResult();
      channel.ExchangeDeclareAsync("to_csharp", ExchangeType.Topic, true).GetAwaiter().GetResult();
      var office = channel.QueueDeclareAsync("", false, true, true).GetAwaiter().GetResult().QueueName;
      channel.QueueBindAsync(office, "from_csharp", "#").GetAwaiter().GetResult();
      Assert.True(Dl3SecretsWriter.WriteTo(Path.Combine(dl3Folder, "soltevex_" + userId), new Dictionary<string, string>
      {
        [Dl3SecretConvention.RmqServer] = "127.0.0.1", [Dl3SecretConvention.RmqPort] = "5672",
        [Dl3SecretConvention.RmqUseAmqps] = Dl3SecretConvention.Bool2String(false),
        [Dl3SecretConvention.SignerVHost] = "syrelia-tests", [Dl3SecretConvention.User] = "syrelia",
        [Dl3SecretConvention.Password] = "syrelia-pw", [Dl3SecretConvention.UserId] = userId
      }).Success);
      return userId;
    }

    [Fact]
    public void TheServicesSecretsAreDownloadedFromTheAlmAssetsCheckedAndPutInPlace()
    {
      using (var run = new SyreLiaRun("VallaNia, SolteVex", $"\n[service:SolteVex]\nmq_port = {SyreLiaRun.FreePort()}\nprogram_args = -m {{manager}}\n"))
      {
        run.Install("SolteVex");
        // The .dl3 is only on the ALM server, as the user's dl3 asset.
        var assets = Path.Combine(run.AlmData, "assets", "dl3");
        var userId = SolteVexUser(run, Directory.CreateDirectory(assets).FullName);
        var served = Directory.CreateDirectory(Path.Combine(assets, userId)).FullName;
        File.Move(Path.Combine(assets, "soltevex_" + userId + ".dl3"), Path.Combine(served, "soltevex_" + userId + ".dl3"));
        run.Start("-M " + userId);

        run.WaitLog("SolteVex: Started -> Running");
        Assert.Equal(File.ReadAllBytes(Path.Combine(served, "soltevex_" + userId + ".dl3")), File.ReadAllBytes(Path.Combine(run.Root, "data", "soltevex_" + userId + ".dl3")));
        Assert.Contains("soltevex_" + userId + ".dl3", File.ReadAllText(Path.Combine(run.AlmData, "asset_ok.jsonl")));
        Assert.Equal(Blocked, run.BlockAndWaitExit());
      }
    }

    [Fact]
    public void AProblemSyreLiaReportsIsCollectedSentToTheAlmAndItsAlmIdKept()
    {
      using (var run = new SyreLiaRun("VallaNia, SolteVex", managerIni: "alm_report_sleep_period = 2s\n"))
      {
        // SolteVex's .dl3 is nowhere: SyreLia writes an ALM problem report and does not start it.
        var userId = "232" + new Random(Guid.NewGuid().GetHashCode()).Next(10000000, 99999999);
        global::Tests.Shared.TestCertificate.Install("CN=SyreLia Tester, SERIALNUMBER=" + userId);
        run.Start("-M " + userId);
        string sent = null;
        SyreLiaRun.WaitUntil(() => (sent = Directory.Exists(Path.Combine(run.AlmData, "problem")) ? Directory.GetFiles(Path.Combine(run.AlmData, "problem"))
          .FirstOrDefault(f => ((string)JObject.Parse(SyreLiaRun.ReadShared(f))["Content"]).StartsWith("Problem s dl3 datotekom")) : null) != null, "problem report");
        var report = JObject.Parse(File.ReadAllText(sent));
        Assert.Equal("SolteVex", (string)report["Description"]);
        Assert.Equal(SyreLiaRun.Station, (string)report["StationId"]);
        // The ALM server's id for it is kept with the report.
        run.WaitLog($"poslan id={report["ReportId"]} almId={Path.GetFileNameWithoutExtension(sent)}");
        Assert.Equal(Blocked, run.BlockAndWaitExit());
      }
    }

    [Fact]
    public void ANewerPackageIsInstalledByJalroNexAndTheServiceRunsItsNewVersion()
    {
      using (var run = new SyreLiaRun("VallaNia", managerIni: "on_start_update_sequence = VallaNia\n"))
      {
        run.Install("JalroNex");
        run.Package("VallaNia", "25.03.01");
        run.Start();
        // packets names VallaNia 25.03.01; JalroNex installs it from the store before the services start.
        run.WaitLog("RunJalroNexAsync\\(VallaNia\\) update OK, old=25.02.02 new=25.03.01");
        Assert.True(File.Exists(Path.Combine(run.Root, "VallaNia", "25.03.01", "VallaNia.exe")));
        Assert.Contains("\"VallaNia\"", File.ReadAllText(Path.Combine(run.AlmData, PacketStore.UpdateOkFileName)));
        // The service is started from the newest version.
        SyreLiaRun.WaitUntil(() => Directory.GetFiles(Path.Combine(run.Root, "logs"), "*_VallaNia.log")
          .Any(l => SyreLiaRun.ReadShared(l).Contains(Path.Combine("VallaNia", "25.03.01", "VallaNia.exe"))), "VallaNia 25.03.01 run");
        Assert.Equal(Blocked, run.BlockAndWaitExit());
      }
    }

    [Fact]
    public void JobsRunByTheirRulesWithTheRunCountKeptAndAChangedAlmSettingIsApplied()
    {
      using (var run = new SyreLiaRun("VallaNia", "\n[job:Hello]\npath = /bin/true\nrepeat_after = 1s\nmax_run_count = 2\n"))
      {
        // A job the ALM server holds back until its not_before: the coming local midnight.
        string late = $"[job:Late]\nnot_before = {run.MidnightAfter(TimeSpan.FromSeconds(20))}\npath = /bin/true\nrepeat_after = 1s\n";
        run.AlmSettings(late);
        run.Start();
        run.WaitLog("job Hello: runCountReached");
        Assert.Equal(2, Regex.Matches(run.WaitLog("(.|\n)*job Hello: runCountReached"), "job Hello: OK").Count);
        // The bookmark updater job of the defaults: its program is not installed.
        run.WaitLog(@"job CytaviaBookmarkUpdater: FindFullPath ne postoji .*jobs/CytaviaBookmarkUpdater.exe");
        // The station's settings change on the ALM server; the next reload applies them.
        run.AlmSettings("[manager]\non_start_service_sequence = VallaNia, CytaviaPrint\n" + late);
        run.WaitLog(@"SyreLiaService menu: VallaNia: \w+ \| CytaviaPrint");
        // At midnight (up to 80 s after the start) the held-back job is merged and runs.
        run.WaitLog(@"starting job Name=SetManagerSettings_job:Late1(.|\n)*job Late: OK", 120);
        Assert.Equal(Blocked, run.BlockAndWaitExit());

        // Started again, the count kept in the settings store still holds: Hello does not run.
        run.Start();
        run.WaitLog("job Hello: runCountReached");
        Assert.DoesNotMatch("job Hello: OK", run.WaitLog("(.|\n)*job Hello: runCountReached"));
        Assert.Equal(Blocked, run.BlockAndWaitExit());
      }
    }

    [Fact]
    public void IpcMessagesOfARunningServiceChangeItsStateAndItGetsQuitOnExit()
    {
      // TelriVia is checked once at the start (it is not installed), then left to its IPC messages.
      using (var run = new SyreLiaRun("VallaNia, TelriVia", "\n[service:TelriVia]\nservice_check_interval = 1h\n"))
      using (var cts = new CancellationTokenSource())
      {
        global::Tests.Shared.TestCertificate.Install("CN=Ana Horvat, SERIALNUMBER=12345678901");
        run.Start("-M 12345678901");
        run.WaitLog(@"TelriVia: Unknown -> Error");
        run.WaitLog("SyreLiaService menu:");
        // The service side, as TelriVia joins it: its own server and a client to SyreLia's mq_port.
        var hub = new MessageHub();
        var received = new BlockingCollection<CytaviaMessage>();
        hub.Subscribe<CytaviaMessage>(received.Add);
        int pid = Process.GetCurrentProcess().Id;
        using (var server = new CytaviaServiceMessageServer(hub, new NullLogger(), "run-t", DateTimeOffset.Now, "25.02.02", pid, cts.Token, SyreLiaRun.FreePort()))
        {
          server.Start();
          var client = new CytaviaMessageClient(hub, new NullLogger(), "run-t", DateTimeOffset.Now, "127.0.0.1:" + run.MqPort,
            server.MyAddress, "TelriVia", "25.02.02", pid, cts.Token);
          Assert.Equal(IpcConvention.AcknowledgeString, client.SendStart()?.AnswerType);
          run.WaitLog("TelriVia: Error -> Started");
          client.SendReady();
          run.WaitLog("TelriVia: Started -> Running");
          client.SendCytaviaEvent(CytaviaEventCategory.PacketUpdate, CytaviaEventType.UpdateExecuted, DateTime.UtcNow, TimeSpan.FromSeconds(1));
          run.WaitLog("TelriVia event zapisan");
          client.SendStop(CytaviaExitStatus.Ok, "test");
          run.WaitLog("TelriVia: Running -> Stopped");
          client.SendStart();
          run.WaitLog("TelriVia: Stopped -> Started");

          Assert.Equal(Blocked, run.BlockAndWaitExit());
          Assert.True(received.TryTake(out var quit, 5000));
          Assert.Equal(IpcConvention.ServerMessageQuit, quit.MsgType);
        }
      }
    }
  }
}
