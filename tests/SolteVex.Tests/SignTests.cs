/*
 * Runs one signing exchange end to end against a started signer process. The test sends a header
 * and a file in 1500-byte parts over the queue, then reads the signed .p7m back in parts. It
 * checks that result against the signer's stored copy and with openssl cms -verify against the
 * test CA. Each Receive waits for the named message type, so the order of Send and Receive calls
 * follows the protocol: every part is acked before the next one flows. The run ends with the
 * manager's IPC stop, which must give a Logout and a clean exit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Pelneto.Core;
using Tests.Shared;
using Xunit;

namespace SolteVex.Tests
{
  /// <summary>Signing through mono SolteVex.exe against RabbitMQ; the test is the office software and SyreLia.</summary>
  [Collection("SolteVex")]
  public class SignTests
  {
    [Fact]
    public void FileSentInPartsIsSignedAndSentBackInParts()
    {
      // The using block disposes the run even when an assertion throws partway through.
      using (var run = new SignerRun())
      {
        // Login must be the signer's first message, and it is checked before any request is sent.
        run.Start("-Q 5000");
        var login = run.Receive("Login");
        Assert.Equal(run.UserId, (string)login["UserId"]);
        // The certificate subject the signer reports must carry SERIALNUMBER equal to the user id.
        Assert.Contains("SERIALNUMBER=" + run.UserId, (string)login["Subject"]);

        // 250 numbered lines joined by newlines come to 4141 bytes: 3250 bytes of tags, 642 digits
        // and 249 newlines. At a part size of 1500 that gives three parts of 1500, 1500 and 1141
        // bytes.
        var content = Encoding.UTF8.GetBytes(string.Join("\n", Enumerable.Range(1, 250).Select(i => "<line>" + i + "</line>")));
        run.Send("SignRequestHeader", new { Id = "f1", Name = "doc.xml", UserId = run.UserId, CurrentTs = DateTime.UtcNow.ToString("o"),
          Size = content.Length.ToString(), PartSize = "1500" });
        var headerAck = run.Receive("SignRequestHeaderAck");
        Assert.Equal(("f1", ""), ((string)headerAck["Id"], (string)headerAck["ErrorCode"]));
        // A part whose hash is not the SHA-256 of its bytes is turned away; it can be sent again.
        SendPart(run, "f1", 2, content.Skip(1500).Take(1500).ToArray(), "00");
        // The rejected part 2 is sent again in its turn inside the loop below, so the bad attempt
        // leaves no gap.
        Assert.Equal("-1202", (string)run.Receive("SignRequestContentAck")["ErrorCode"]);
        // Skip((part - 1) * 1500) gives offsets 0, 1500 and 3000, and Take stops at the end of the
        // content for the short last part.
        for (int part = 1; part <= 3; part++)
        {
          var data = content.Skip((part - 1) * 1500).Take(1500).ToArray();
          SendPart(run, "f1", part, data, SignerRun.Sha256(data));
          var ack = run.Receive("SignRequestContentAck");
          // Each ack echoes the part number it answers, with an empty ErrorCode on success.
          Assert.Equal((part.ToString(), ""), ((string)ack["Part"], (string)ack["ErrorCode"]));
        }

        // The .p7m comes back in parts of the request's part size, each sent after the ack of the one before.
        var signedHeader = run.Receive("SignedHeader");
        Assert.Equal(("f1", "doc.xml.p7m", "1500"), ((string)signedHeader["Id"], (string)signedHeader["Name"], (string)signedHeader["PartSize"]));
        // The signed header has to be acked before any SignedContent is read.
        run.Send("SignedHeaderAck", new { Id = "f1", UserId = run.UserId, ErrorCode = "" });
        var signed = new List<byte>();
        // Parts are read until the collected byte count reaches the header's Size. Each part's
        // Hash must be the SHA-256 of its decoded bytes. Each part is acked by its Part value,
        // because the next part is sent only after that ack.
        while (signed.Count < int.Parse((string)signedHeader["Size"]))
        {
          var part = run.Receive("SignedContent");
          var data = Convert.FromBase64String((string)part["Data"]);
          Assert.Equal(SignerRun.Sha256(data), (string)part["Hash"]);
          signed.AddRange(data);
          run.Send("SignedContentAck", new { Id = "f1", UserId = run.UserId, Part = (string)part["Part"], ErrorCode = "" });
        }
        // The bytes sent back must equal the .p7m the signer wrote into its data folder.
        Assert.Equal(File.ReadAllBytes(Path.Combine(run.DataPath, "doc.xml.p7m")), signed.ToArray());
        var p7m = Path.Combine(run.Root, "back.p7m");
        File.WriteAllBytes(p7m, signed.ToArray());
        // openssl reads the DER CMS, verifies it against the test CA PEM and writes the embedded
        // content to the .out file.
        var (code, output) = ProgramRun.Start(run.Root, "openssl", $"cms -verify -inform DER -in \"{p7m}\" -CAfile \"{run.CertPem}\" -out \"{p7m}.out\"");
        Assert.True(code == 0, output);
        // The verified content equals the original bytes, which shows the signature carries the
        // document inside it.
        Assert.Equal(content, File.ReadAllBytes(p7m + ".out"));

        // SyreLia's quit: Logout on the queue, stop with the status on the IPC, exit 0.
        run.Manager.SendStop(new HashSet<CytaviaService> { CytaviaService.SolteVex });
        Assert.Equal(run.UserId, (string)run.Receive("Logout")["UserId"]);
        var (exit, exitOutput) = run.Exit();
        Assert.True(exit == 0, exitOutput);
        // ManagerMessages records what the process sent over the IPC; a stop message must be among
        // them.
        Assert.Contains(run.ManagerMessages.ToArray(), m => m.MsgType == "stop");
      }
    }

    /// <summary>
    /// The caller supplies the hash, so a test can send a wrong one. Data goes as base64 and Part
    /// as a string.
    /// </summary>
    internal static void SendPart(SignerRun run, string id, int part, byte[] data, string hash) =>
      run.Send("SignRequestContent", new { Id = id, Part = part.ToString(), Data = Convert.ToBase64String(data), Hash = hash });
  }
}
