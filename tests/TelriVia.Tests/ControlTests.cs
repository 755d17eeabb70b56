/*
 * Checks TelriVia's control paths. ActionRequest messages on the queue get their answers on the
 * control queue, and a quit can also come over IPC from a client standing in for SyreLia. Both
 * tests require a Logout before the process exits with code 0.
 */
using System;
using System.Threading;
using Easy.MessageHub;
using Pelneto.Ipc;
using Pelneto.IpcClient;
using Pelneto.Log;
using Xunit;

namespace TelriVia.Tests
{
  public class ControlTests
  {
    [Fact]
    public void LoginAnUnknownActionAndQuitAreAnsweredOnTheControlQueue()
    {
      using (var run = new TelriViaRun())
      {
        // Start returns the Login the process sends on its own at startup; a later Login action
        // must repeat the station id.
        var login = run.Start();
        Assert.Equal("station-1", (string)login["StationId"]);
        Assert.Equal("24.12.01", (string)login["CytaviaProtoVer"]);
        Assert.Contains(run.UserId, (string)login["Subject"]);

        run.Send("Pelneto.Rabbit.ActionRequest", new { ServerId = "s1", Action = "Login", UserId = run.UserId });
        Assert.Equal("station-1", (string)run.Control("Login")["StationId"]);

        run.Send("Pelneto.Rabbit.ActionRequest", new { ServerId = "s2", Action = "Rewind", UserId = run.UserId });
        // An unknown action is answered with Problem; its ErrorMessage carries the action name.
        var problem = run.Control("Problem");
        Assert.Equal("ERR_UNKNOWN_ACTION", (string)problem["ErrorCode"]);
        Assert.Equal("Rewind", (string)problem["ErrorMessage"]);

        // Quit carries Data "0", and a Logout must follow before the exit.
        run.Send("Pelneto.Rabbit.ActionRequest", new { ServerId = "s3", Action = "Quit", Data = "0", UserId = run.UserId });
        run.Control("Logout");
        var (code, output) = run.Exit();
        Assert.True(code == 0, output);
      }
    }
  
    [Fact]
    public void IpcQuitFromTheManagerEndsTheRunWithLogout()
    {
      using (var run = new TelriViaRun())
      {
        run.Start();
        // The client connects to the run's IPC address under the name SyreLia.
        var manager = new CytaviaMessageClient(new MessageHub(), new NullLogger(), "test", DateTimeOffset.Now, run.IpcAddress,
          "tcp://127.0.0.1:1", "SyreLia", "1", 1, CancellationToken.None);
        // Send must return a reply; the Logout and exit code then show the quit was acted on.
        Assert.NotNull(manager.Send(new CytaviaMessage("quit", null, "SyreLia")));
        run.Control("Logout");
        var (code, output) = run.Exit();
        Assert.True(code == 0, output);
      }
    }
  }
}
