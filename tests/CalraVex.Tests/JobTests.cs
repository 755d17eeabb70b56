/*
 * Integration tests that start CalraVex.exe through CalraVexRun and act as the office software on
 * two RabbitMQ vhosts. The office sends on the message bus and commands and acks on the control
 * bus. Each test checks the events CalraVex publishes and the rows in its SQLite partition files.
 * A test builds one run and calls Started, which answers the config request and waits for
 * client_status "up". It then sends messages and reads events with Next, and polls the stores with
 * WaitFor where a write can land after the event. Parallel runs are switched off for the assembly,
 * and every CalraVexRun writes licence files into the one shared ExeFolder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalraVex.Tests
{
  /// <summary>
  /// The CalraVex jobs from CalraVex.exe: the test plays the office software on RabbitMQ, the
  /// integration component is the com.ericsson stand-in inside the program.
  /// </summary>
  public class JobTests
  {
    /// <summary>
    /// Bound on each awaited event and on each WaitFor loop; answers from the component's poll use
    /// PollWait instead.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(40);
    /// <summary>The poll runs at start and then once a minute (EntIkConventions).</summary>
    private static readonly TimeSpan PollWait = TimeSpan.FromSeconds(90);
    private const int GpVisitReport = 21;   // CezihMessage.IzvjesceOPosjetuLijecnikuOpceMedicine

    /// <summary>
    /// Builds a MessageForCezih body: ServerCreated is the given time, or now in UTC, as
    /// "yyyy-MM-dd HH:mm:ss", and the Xml carries the id, so each message differs only by id, type
    /// and age.
    /// </summary>
    private static object Message(string serverMsgId, int type = GpVisitReport, DateTime? created = null) => new
    {
      CezihMessageType = type, ServerMsgId = serverMsgId, ServerCreated = (created ?? DateTime.UtcNow).ToString("yyyy-MM-dd HH:mm:ss"),
      Xml = $"<IzvjesceOPosjetu><Id>{serverMsgId}</Id></IzvjesceOPosjetu>", MedicalFacility = "1", MedicalTeam = "T1", MedicalActivity = "G2",
      MessageFlags = "", OverseerType = "", OverseerId = "", Recipients = "",
    };

    /// <summary>
    /// Returns the config request so a test can check its fields. Any failure is rethrown with the
    /// process output as its message and the original as the inner exception. A second call on the
    /// same run starts a new process on the same Root, station and stores.
    /// </summary>
    private static JObject Started(CalraVexRun run)
    {
      run.Start();
      try
      {
        var request = run.AnswerConfig();
        run.Messages.Next("client_status", Wait, s => (string)s["Status"] == "up");
        return request;
      }
      catch (Exception e)
      {
        throw new Exception(run.Output, e);
      }
    }

    /// <summary>
    /// The condition is checked before the deadline, so one that already holds returns at once.
    /// Otherwise it is tried every 200 ms and the test fails after about 40 s.
    /// </summary>
    private static void WaitFor(Func<bool> condition, string what)
    {
      var until = DateTime.UtcNow + Wait;
      while (!condition())
      {
        Assert.True(DateTime.UtcNow < until, "waited in vain for " + what);
        Thread.Sleep(200);
      }
    }

    [Fact]
    public void MessageForCezihIsStoredSentThroughTheComponentAndReportedAsSent()
    {
      using (var run = new CalraVexRun())
      {
        Started(run);
        run.Messages.Send(run.Station + ".msg", "MessageForCezih", Message("m1"));

        // The sent event carries the id the component gave the message, which must parse as a
        // Guid.
        var sent = run.Messages.Next("sent", Wait);
        Assert.Equal("m1", (string)sent["ServerMsgId"]);
        Assert.Equal(run.Station, (string)sent["StationId"]);
        var ikMsgId = (string)sent["IkMessageId"];
        Assert.True(Guid.TryParse(ikMsgId, out _), ikMsgId);
        // Single requires exactly one stored row for m1, holding the same id and a non-empty
        // sent2ik.
        var row = run.Query("message", "SELECT ik_msg_id, sent2ik, message_type FROM messages WHERE server_msg_id='m1'").Single();
        Assert.Equal(ikMsgId, row[0]);
        Assert.False(string.IsNullOrEmpty(Convert.ToString(row[1])));
        Assert.Equal(0, run.Quit());
      }
    }

    [Fact]
    public void AnswerOfTheComponentIsStoredPublishedSentAgainUntilAckedAndMarkedByTheAck()
    {
      using (var run = new CalraVexRun())
      {
        Started(run);
        run.Messages.Send(run.Station + ".msg", "MessageForCezih", Message("m2"));
        var ikMsgId = (string)run.Messages.Next("sent", Wait)["IkMessageId"];
        // A second message of another type, so that the answer type mapping is checked for two
        // types.
        run.Messages.Send(run.Station + ".msg", "MessageForCezih", Message("p2", 9));   // SkraceniPompidouObrazac
        var pompidouMsgId = (string)run.Messages.Next("sent", Wait)["IkMessageId"];

        // The result event follows on the component's poll and carries the sent message's id.
        var answer = run.Messages.Next("answer", PollWait, a => (string)a["IkMessageId"] == ikMsgId);
        // The predicate on IkMessageId picks this message's answer among the answer events.
        var ikAnswerId = (string)answer["IkAnswerId"];
        Assert.Equal(26, (int)answer["CezihAnswerType"]);   // OdgovorNaIzvjesceOPosjetuLijecnikuOpceMedicine
        Assert.Equal("AA", (string)answer["AckCode"]);
        var pompidou = run.Messages.Next("answer", PollWait, a => (string)a["IkMessageId"] == pompidouMsgId);
        Assert.Equal(11, (int)pompidou["CezihAnswerType"]);   // OdgovorNaSkraceniPompidouObrazac
        // The office links the answer to its message by the message's ServerMsgId, here as in the store.
        Assert.Equal("m2", (string)answer["ServerMsgId"]);
        // The answer row is found by the message id; the tuple compares both columns in one
        // assertion.
        var row = run.Query("answer", "SELECT ik_answer_id, server_msg_id FROM answers WHERE ik_msg_id='" + ikMsgId + "'").Single();
        Assert.Equal((ikAnswerId, "m2"), ((string)row[0], (string)row[1]));
        Assert.Equal(0, run.Quit());

        // Not acknowledged: the next run sends it again, with the partition it is stored in.
        Started(run);
        // On the restarted process the unacknowledged answer comes again, matched by IkAnswerId;
        // its ClientStore is echoed back in the ack.
        var again = run.Messages.Next("answer", Wait, a => (string)a["IkAnswerId"] == ikAnswerId);
        run.Control.Send(run.Station + ".ack", "AnswerAck", new { IkMessageId = ikMsgId, IkAnswerId = ikAnswerId, AnswerFlags = "", ClientStore = (string)again["ClientStore"] });
        // No event answers the ack, so the store is polled. The pattern needs a non-empty string,
        // so a DBNull column keeps waiting.
        WaitFor(() => run.Query("answer", $"SELECT sent2apli_cezih FROM answers WHERE ik_answer_id='{ikAnswerId}'").Single()[0] is string s && s.Length > 0, "the ack in answers");
        Assert.NotEqual(DBNull.Value, run.Query("message", "SELECT sent2apli_cezih FROM messages WHERE server_msg_id='m2'").Single()[0]);
        Assert.Equal(0, run.Quit());
      }
    }

    [Fact]
    public void ConfigSyncStatusReportAndQuitWithClientStatusUpAndDown()
    {
      using (var run = new CalraVexRun())
      {
        var first = Started(run);
        // Nothing is stored before the first config, so the first request has no UserHash.
        Assert.Equal((CalraVexRun.UserId, run.Station, null), ((string)first["UserId"], (string)first["StationId"], (string)first["UserHash"]));

        run.Control.Send(run.Station + ".cmd", "CommandToClient", new { Command = "status" });
        var status = run.Control.Next("status", Wait);
        Assert.Equal(CalraVexRun.UserId, (string)status["UserId"]);
        Assert.NotNull(JToken.Parse((string)status["StatusReport"]));

        // The stored config is offered by its hashes.
        run.Control.Send(run.Station + ".cmd", "CommandToClient", new { Command = "config" });
        var second = run.Control.Next("config", Wait);
        // The second request offers the five hashes AnswerConfig sent earlier, and the config
        // store holds the user hash.
        Assert.Equal(("a1", "e1", "u1", "m1", "s1"), ((string)second["AppConfigHash"], (string)second["EntIkConfigHash"], (string)second["UserHash"], (string)second["MedicalFacilityHash"], (string)second["StornoConfigHash"]));
        Assert.Equal("u1", run.Query("config", "SELECT user_hash FROM config").Single()[0]);

        Assert.Equal(0, run.Quit());
        // After the quit, a "down" status follows on the message bus.
        Assert.Equal("down", (string)run.Messages.Next("client_status", Wait)["Status"]);
      }
    }

    [Fact]
    public void PollDeliversAnswersAndRetriesAMessageTheComponentCouldNotDeliver()
    {
      using (var run = new CalraVexRun())
      {
        // The port is free but unused, so the component cannot deliver to the GP URL and the
        // accepted message stays waiting.
        var port = CalraVexRun.FreePort();
        run.GpUrl = $"http://127.0.0.1:{port}/gp";   // nothing listens there yet
        Started(run);
        run.Messages.Send(run.Station + ".msg", "MessageForCezih", Message("m4"));
        var ikMsgId = (string)run.Messages.Next("sent", Wait)["IkMessageId"];   // accepted, waiting in the component
        Assert.Equal(0, run.Quit());

        // The service takes connections again: the first poll of the next run retries the waiting
        // message (hcastAPLIK_<aid> is there), and a later poll brings its answer.
        var service = new TcpListener(IPAddress.Loopback, port);
        // Listening starts before the second run, so its retry finds the port open.
        service.Start();
        try
        {
          Started(run);
          var answer = run.Messages.Next("answer", PollWait, a => (string)a["IkMessageId"] == ikMsgId);
          Assert.Equal("m4", Convert.ToString(run.Query("message", $"SELECT server_msg_id FROM messages WHERE ik_msg_id='{ikMsgId}'").Single()[0]));
          Assert.Equal((string)answer["IkAnswerId"], run.Query("answer", $"SELECT ik_answer_id FROM answers WHERE ik_msg_id='{ikMsgId}'").Single()[0]);
          Assert.Equal(0, run.Quit());
        }
        finally
        {
          // The listener is stopped even when an assertion fails.
          service.Stop();
        }
      }
    }

    [Fact]
    public void RoleFilterAndExpiry_ADisallowedTypeIsFlaggedAndAnExpiredMessageGetsAGeneratedIdInsteadOfASend()
    {
      using (var run = new CalraVexRun())
      {
        Started(run);
        // AnswerConfig's default role is "Doktor", which this type is not allowed for.
        run.Messages.Send(run.Station + ".msg", "MessageForCezih", Message("refused", 27));   // ZahtjevZaSKZZIBOLUputnica2: not a doctor's
        // Created 15 days back, so the message counts as expired.
        run.Messages.Send(run.Station + ".msg", "MessageForCezih", Message("old", GpVisitReport, DateTime.UtcNow.AddDays(-15)));
        run.Messages.Send(run.Station + ".msg", "MessageForCezih", Message("fresh"));
        // The resend job, whose first run falls about now, may report the expired message's generated id first.
        run.Messages.Next("sent", Wait, s => (string)s["ServerMsgId"] == "fresh");

        // FirstOrDefault allows the row not to be stored yet, and Equals on the literal accepts a
        // null result.
        WaitFor(() => "NOT_ALLOWED".Equals(run.Query("message", "SELECT message_flags FROM messages WHERE server_msg_id='refused'").FirstOrDefault()?[0]), "NOT_ALLOWED");
        // Convert.ToString turns DBNull into "", so the check holds whether the id is null or
        // empty.
        Assert.Equal("", Convert.ToString(run.Query("message", "SELECT ik_msg_id FROM messages WHERE server_msg_id='refused'").Single()[0]));
        WaitFor(() => run.Query("message", "SELECT ik_msg_id FROM messages WHERE server_msg_id='old'").FirstOrDefault()?[0] is string id && id.Length > 0, "a generated id for the expired message");
        // One (encrypted) problem report each, for the ALM server.
        var reports = Path.Combine(run.Root, "data", "ErrorAll");
        // Exactly two files are expected, one for the refused message and one for the expired one.
        WaitFor(() => Directory.Exists(reports) && Directory.GetFiles(reports).Length == 2, "two problem reports");
        Assert.Equal(0, run.Quit());
      }
    }
  }
}
