using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Easy.MessageHub;
using Pelneto.CytaviaEvent;
using Pelneto.Core;
using Pelneto.Ipc;
using Pelneto.IpcClient;
using Pelneto.Log;
using Xunit;

namespace SyreLia.Tests
{
  // SyreLia.exe as a user starts it, against the AlmServer stand-in, starting the installed VallaNia.
  public class SyreLiaTests
  {
    private const int Blocked = -7 & 0xFF;

    [Fact]
    public void Y1_StartsWithItsMachineIdLocalConfigAlmSettingsAndMenu()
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
    public void Y2_StartsTheInstalledServiceAgainAfterItEndsAndChecksRequirements()
    {
      using (var run = new SyreLiaRun("VallaNia, SolteVex"))
      {
        // SolteVex needs the user's certificate (-M) or a smart card.
        global::Tests.Shared.TestCertificate.Install("CN=Ana Horvat, SERIALNUMBER=12345678901");
        run.Start("-M 12345678901");
        // VallaNia (review) ends after each report; at the next check it is started again.
        SyreLiaRun.WaitUntil(() => Directory.Exists(Path.Combine(run.AlmData, "review")) && Directory.GetFiles(Path.Combine(run.AlmData, "review")).Length >= 2, "two reviews");
        // SolteVex's secrets (.dl3) for the user are not there, so it is not started.
        run.WaitLog(@"FindAndReadForUserId\(userId=12345678901\) ne postoji ispravna dl3 datoteka");
        run.WaitLog("SolteVex nije zadovoljen uvjet");
        run.WaitLog(@"SolteVex: \w+ -> Error");
        Assert.Equal(Blocked, run.BlockAndWaitExit());
      }
    }

    [Fact]
    public void Y7_IpcMessagesOfARunningServiceChangeItsStateAndItGetsQuitOnExit()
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
