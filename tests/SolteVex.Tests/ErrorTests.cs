using System.Collections.Generic;
using System.IO;
using Pelneto.Core;
using Xunit;

namespace SolteVex.Tests
{
  /// <summary>The checks signing rests on, through a running SolteVex.exe: each turned-away header or part,
  /// a join or signature that fails, and the wait for the office's acks (-Q).</summary>
  [Collection("SolteVex")]
  public class ErrorTests
  {
    [Fact]
    public void BadHeadersPartsJoinsAndSignaturesGetTheirErrorCodes()
    {
      using (var run = new SignerRun())
      {
        run.Start();
        run.Receive("Login");
        Assert.Equal("WrongUserId", run.Header("h0", "a.xml", 20, userId: "11111111111"));
        Assert.Equal("-1214", run.Header("h0", "a.xml", 20, currentTs: "yesterday"));
        Assert.Equal("-1211", run.Header("h0", "../a.xml", 20));
        Assert.Equal("", run.Header("h1", "join.xml", 20));
        Assert.Equal("-1215", run.Header("h1", "join.xml", 20));
        Assert.Equal("-1204", run.Part("h9", "1", "0123456789"));
        Assert.Equal("-1203", run.Part("h1", "one", "0123456789"));
        Assert.Equal("ERR_FILE_PART_VALUE", run.Part("h1", "3", "0123456789"));

        // A part gone from disk before the last one arrives: the join fails (-1221).
        Assert.Equal("", run.Part("h1", "1", "0123456789"));
        File.Delete(Path.Combine(run.DataPath, "h1", "join.1"));
        Assert.Equal("", run.Part("h1", "2", "abcdefghij"));
        Assert.Equal("-1221", (string)run.Receive("Error")["ErrorCode"]);
        Assert.Equal("-1216", run.Part("h1", "2", "abcdefghij"));

        // The .p7m cannot be written (a folder stands in its place): the signature fails (-1222).
        Directory.CreateDirectory(Path.Combine(run.DataPath, "sig.xml.p7m"));
        Assert.Equal("", run.Header("h2", "sig.xml", 5));
        Assert.Equal("", run.Part("h2", "1", "12345"));
        Assert.Equal("-1222", (string)run.Receive("Error")["ErrorCode"]);

        // The office's actions: an unknown one is answered with ERR_UNKNOWN_ACTION, Quit stops SolteVex.
        run.Send("ActionRequest", new { ServerId = "odoo", Action = "Restart", UserId = run.UserId });
        Assert.Equal("ERR_UNKNOWN_ACTION", (string)run.Receive("Error")["ErrorCode"]);
        run.Send("ActionRequest", new { ServerId = "odoo", Action = "Quit", UserId = run.UserId });
        run.Receive("Logout");
        var (exit, output) = run.Exit();
        Assert.True(exit == 0, output);
      }
    }

    [Fact]
    public void SignedFileIsNotSentOnWithoutTheOfficesAck()
    {
      using (var run = new SignerRun())
      {
        run.Start("-Q 500");
        run.Receive("Login");
        // No SignedHeaderAck within -Q: no part is sent, and the next file still goes out.
        Assert.Equal("", run.Header("a1", "a.xml", 5));
        Assert.Equal("", run.Part("a1", "1", "12345"));
        Assert.Equal("a1", (string)run.Receive("SignedHeader")["Id"]);
        Assert.Null(run.Receive(1500).Type);
        // A part acked with an error is taken as not acked: the transfer stops there.
        Assert.Equal("", run.Header("a2", "b.xml", 5));
        Assert.Equal("", run.Part("a2", "1", "12345"));
        Assert.Equal("a2", (string)run.Receive("SignedHeader")["Id"]);
        run.Send("SignedHeaderAck", new { Id = "a2", UserId = run.UserId, ErrorCode = "" });
        var part = run.Receive("SignedContent");
        run.Send("SignedContentAck", new { Id = "a2", UserId = run.UserId, Part = (string)part["Part"], ErrorCode = "-1" });
        Assert.Null(run.Receive(1500).Type);

        run.Manager.SendStop(new HashSet<CytaviaService> { CytaviaService.SolteVex });
        run.Receive("Logout");
        var (exit, output) = run.Exit();
        Assert.True(exit == 0, output);
      }
    }
  }
}
