/*
 * Exercises the NetMQ IPC between a service and the manager. On the manager side is
 * SyreLiaMessageServer; on the service side are a CytaviaServiceMessageServer and a
 * CytaviaMessageClient that talks to the manager. Incoming messages are published on MessageHub
 * instances, which the tests pipe into BlockingCollections and await with WaitFor under a
 * deadline. Every server binds a port picked by FreePort. Servers are added to _toDispose and all
 * share _cts, so one Dispose after each test cancels the token and then closes them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Easy.MessageHub;
using NetMQ;
using NetMQ.Sockets;
using Pelneto.Core;
using Pelneto.InternalMessages;
using Pelneto.Ipc;
using Pelneto.IpcClient;
using Pelneto.IpcServer;
using Pelneto.Log;
using Xunit;

namespace Pelneto.Services.Common.Tests
{
  // The IPC between a service and the SyreLia manager, over real NetMQ sockets on 127.0.0.1.
  public class IpcTests : IDisposable
  {
    private readonly CancellationTokenSource _cts = new CancellationTokenSource();
    private readonly ILogger _logger = new NullLogger();
    private readonly List<IDisposable> _toDispose = new List<IDisposable>();

    /// <summary>
    /// xUnit disposes the class after every test, so cancellation comes first and the sockets are
    /// closed after it.
    /// </summary>
    public void Dispose()
    {
      _cts.Cancel();
      foreach (var d in _toDispose) d.Dispose();
    }

    /// <summary>
    /// Binding to port 0 lets the system choose a free loopback port, which is read and then
    /// released for a server to bind next.
    /// </summary>
    private static int FreePort()
    {
      var l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      int port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return port;
    }

    /// <summary>
    /// Takes items until one matches, discarding the rest, and returns default once the deadline
    /// passes. Each wait gets only the time remaining: after 1200 ms of a 3000 ms budget, the next
    /// take waits at most 1800 ms.
    /// </summary>
    private static T WaitFor<T>(BlockingCollection<T> received, Func<T, bool> match, int ms = 3000)
    {
      var sw = Stopwatch.StartNew();
      while (received.TryTake(out var item, Math.Max(0, ms - (int)sw.ElapsedMilliseconds)))
      {
        if (match(item)) return item;
      }
      return default;
    }

    [Fact]
    public void ServiceRegistersPingsGetsQuitAndStops()
    {
      int pid = Process.GetCurrentProcess().Id;
      var managerHub = new MessageHub();
      var managerMessages = new BlockingCollection<CytaviaMessage>();
      managerHub.Subscribe<CytaviaMessage>(managerMessages.Add);
      var manager = new SyreLiaMessageServer(managerHub, _logger, "SyreLia", "run-m", pid, FreePort(), _cts.Token);
      _toDispose.Add(manager);
      manager.Start();

      // The service side, as a service's StartIpc joins it: its own server and a client to the manager.
      var serviceHub = new MessageHub();
      var serviceMessages = new BlockingCollection<CytaviaMessage>();
      serviceHub.Subscribe<CytaviaMessage>(serviceMessages.Add);
      var started = DateTimeOffset.Now.AddMinutes(-1);
      var serviceServer = new CytaviaServiceMessageServer(serviceHub, _logger, "run-s", started, "25.02.01", pid, _cts.Token, FreePort());
      _toDispose.Add(serviceServer);
      serviceServer.Start();
      var client = new CytaviaMessageClient(serviceHub, _logger, "run-s", started, manager.MyAddress.Replace("tcp://", ""),
        serviceServer.MyAddress, "SolteVex", "25.02.01", pid, _cts.Token);

      var ack = client.SendStart();
      Assert.Equal(IpcConvention.AcknowledgeString, ack?.AnswerType);
      Assert.NotNull(WaitFor(managerMessages, m => m.MsgType == "start"));
      // The registration is keyed by client name and keeps the service, its reply address and the
      // pid as text.
      var registered = manager.IpcClients["SolteVex"];
      Assert.Equal(CytaviaService.SolteVex, registered.CytaviaService);
      Assert.Equal(serviceServer.MyAddress, registered.Address);
      Assert.Equal(pid.ToString(), registered.Pid);
      Assert.Single(manager.GetLiveClients());

      // The ping task skips a tick within 1 s of the last answer; the next tick pings and refreshes LastSeen.
      var seenAtStart = registered.LastSeen;
      // Sleeping past 1 s makes the first tick after StartPingTask send a real ping. LastSeen is
      // then polled every 20 ms for up to 3 s.
      Thread.Sleep(1100);
      client.StartPingTask();
      var sw = Stopwatch.StartNew();
      while (registered.LastSeen == seenAtStart && sw.ElapsedMilliseconds < 3000) Thread.Sleep(20);
      Assert.True(registered.LastSeen > seenAtStart);
      client.StopPingTaskRequest();

      // A request that is no message is acked, so the service still answers the manager below.
      using (var raw = new RequestSocket(serviceServer.MyAddress))
      {
        raw.SendFrame("not json");
        Assert.True(raw.TryReceiveFrameString(TimeSpan.FromSeconds(2), out _));
      }

      // The manager asks the service for its last event (read as a UTC DateTimeOffset) and tells it to quit.
      serviceHub.Publish(new LogEventMessage());
      var lastEvent = manager.GetLastEvent(CytaviaService.SolteVex);
      Assert.Equal(pid.ToString(), lastEvent.ProgramPid);
      Assert.Equal(DateTimeKind.Utc, lastEvent.LastEventTs.Kind);
      Assert.InRange(DateTimeOffset.UtcNow - (DateTimeOffset)lastEvent.LastEventTs, TimeSpan.Zero, TimeSpan.FromSeconds(3));
      Assert.Equal(serviceServer.MyAddress, lastEvent.MyAddress);
      manager.SendStop(new HashSet<CytaviaService> { CytaviaService.SolteVex });
      // The quit reaches the service's hub as a message named for the manager.
      Assert.NotNull(WaitFor(serviceMessages, m => m.MsgType == IpcConvention.ServerMessageQuit && m.Name == "SyreLia"));

      // The service's stop removes it from the manager's clients; a ping is never passed on.
      Assert.Equal(IpcConvention.AcknowledgeString, client.SendStop(CytaviaExitStatus.Ok, "quit")?.AnswerType);
      var stop = WaitFor(managerMessages, m => m.MsgType == "stop");
      // The exit reason travels as the enum's name and is parsed back into the enum.
      Assert.Equal(CytaviaExitStatus.Ok, (CytaviaExitStatus)Enum.Parse(typeof(CytaviaExitStatus), stop.Content[IpcConvention.ContentExitReason]));
      Assert.False(manager.IpcClients.ContainsKey("SolteVex"));
      Assert.DoesNotContain(managerMessages.ToArray(), m => m.MsgType == "ping");
    }

    [Fact]
    public void CardAndEventMessagesReachTheManagerHub()
    {
      int pid = Process.GetCurrentProcess().Id;
      var hub = new MessageHub();
      var cards = new BlockingCollection<CardOk>();
      var messages = new BlockingCollection<CytaviaMessage>();
      hub.Subscribe<CardOk>(cards.Add);
      hub.Subscribe<CytaviaMessage>(messages.Add);
      var manager = new SyreLiaMessageServer(hub, _logger, "SyreLia", "run-m", pid, FreePort(), _cts.Token);
      _toDispose.Add(manager);
      manager.Start();
      // The client gets its own hub and an address nothing listens on, since only its sends to the
      // manager matter here.
      var client = new CytaviaMessageClient(new MessageHub(), _logger, "run-s", DateTimeOffset.Now, manager.MyAddress,
        "tcp://127.0.0.1:1", "CytaviaPrint", "25.02.01", pid, _cts.Token);

      var before = DateTime.UtcNow.AddSeconds(-2);
      Assert.NotNull(client.SendCardOk());
      var card = WaitFor(cards, c => true);
      Assert.Equal(DateTimeKind.Utc, card.CardTested.Kind);
      Assert.InRange(card.CardTested, before, DateTime.UtcNow.AddSeconds(2));
      // A card message is expected to become a CardOk on the manager hub and not also appear as a
      // CytaviaMessage.
      Assert.Null(WaitFor(messages, m => m.MsgType == "card", 200));

      var ts = new DateTime(2025, 2, 3, 4, 5, 6, DateTimeKind.Utc);
      client.SendCytaviaEvent(CytaviaEvent.CytaviaEventCategory.Info, CytaviaEvent.CytaviaEventType.PrintWaitElapsed, ts,
        TimeSpan.FromSeconds(2), CytaviaExitStatus.Ok, "a.pdf", "0");
      // CytaviaEventMessage reads typed fields out of the raw event. A UTC time comes back as a
      // DateTimeOffset with zero offset, and RunId is the client's.
      var ev = new CytaviaEventMessage(WaitFor(messages, m => m.MsgType == "event"));
      Assert.Equal("PrintWaitElapsed", ev.CytaviaEventType);
      Assert.Equal(new DateTimeOffset(ts), ev.EventTs);
      Assert.Equal("a.pdf", ev.Request);
      Assert.Equal("run-s", ev.RunId);

      // An info for the user is acked only: no answer, no exception.
      Assert.Null(client.MessageForUser(new[] { "line" }));
    }

    [Fact]
    public void PingWithoutManagerPublishesPingFailed()
    {
      var hub = new MessageHub();
      var failed = new BlockingCollection<PingFailed>();
      hub.Subscribe<PingFailed>(failed.Add);
      // The manager address is a free port with nothing bound to it, so every ping fails.
      var client = new CytaviaMessageClient(hub, _logger, "run-s", DateTimeOffset.Now, "127.0.0.1:" + FreePort(),
        "tcp://127.0.0.1:1", "TaldaRio", "25.02.01", 1, _cts.Token);
      client.StartPingTask();
      var f = WaitFor(failed, x => true, 4000);
      Assert.NotNull(f);
      // No answer was ever received, so the last-seen time reported is DateTime.MinValue.
      Assert.Equal(DateTime.MinValue, f.LastTsUtc);
    }
  }
}
