using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using FenmeNexWs;
using Pelneto.CezihWsStorage;
using Pelneto.Log;
using Xunit;

namespace TaldaRio.Tests
{
  public class RacIzvTests
  {
    private const string Ts = "2026-01-01T00:00:00Z";

    /// <summary>
    /// The five RacIzv operations are stored, sent to the RacIzv service (SOAP 1.2 over HTTPS with
    /// the user's client certificate), answered in parts of
    /// -X KB with acks (the invoice itself arrives in two parts, joined in order; two invoices of one
    /// part each, sent back to back, reach the service each with its own content) and marked sent;
    /// the answers the office did not ack are each sent again at the next start, before Ready.
    /// </summary>
    [Fact]
    public void OperationsAreStoredSentAnsweredInPartsAndUnsentAnswersResent()
    {
      using (var run = new TaldaRioRun())
      {
        run.Start("-X 1");
        var invoice = "{\"sifraUstanove\":\"S1\",\"stavke\":[" +
                      string.Join(",", Enumerable.Range(1, 40).Select(i => $"{{\"rb\":{i},\"opis\":\"usluga {i}\"}}")) + "]}";
        var received = Ask(run.Office, "r1", "ZaprimanjeRacuna", invoice, 700);
        var racunId = JsonDocument.Parse(received).RootElement.S("id");
        Assert.Contains(TaldaRioRun.UserId, run.Https.LastClientCertificate);
        Assert.Equal(invoice, File.ReadAllText(Path.Combine(run.HealthData("racizv"), "racuni", racunId + ".json")));

        // Two invoices that fit in one part, sent back to back: each reaches the service as sent.
        var small = new[] { "{\"sifraUstanove\":\"S2\",\"rb\":1}", "{\"sifraUstanove\":\"S2\",\"rb\":2}" };
        var pairs = new[] { ("b1", small[0]), ("b2", small[1]) };
        foreach (var (id, sent) in pairs)
        {
          var bytes = Encoding.UTF8.GetBytes(sent);
          run.Office.Send(new Oe2RacIzvHeader { Id = id, RacIzvOp = "ZaprimanjeRacuna", UserId = TaldaRioRun.UserId, CurrentTs = Ts,
            Size = bytes.Length.ToString(), PartSize = "700", Data = Convert.ToBase64String(bytes), Hash = Sha256(bytes) });
        }
        Assert.Equal("", run.Office.Next("Oe2RacIzvHeaderAck").S("ErrorCode"));
        Assert.Equal("", run.Office.Next("Oe2RacIzvHeaderAck").S("ErrorCode"));
        // The two are taken in parallel, so their answers come in either order.
        var answers = new[] { Answer(run.Office, "ZaprimanjeRacuna"), Answer(run.Office, "ZaprimanjeRacuna") }.ToDictionary(a => a.Id, a => a.Data);
        foreach (var (id, sent) in pairs)
        {
          var smallId = JsonDocument.Parse(answers[id]).RootElement.S("id");
          Assert.Equal(sent, File.ReadAllText(Path.Combine(run.HealthData("racizv"), "racuni", smallId + ".json")));
        }

        var status = Ask(run.Office, "s1", "StatusRacuna", "S1");
        Assert.True(status.Length > 1024);
        Assert.Equal(racunId, JsonDocument.Parse(status).RootElement[0].S("id"));

        // A request in one part whose header carries no data: the data follows as part 1.
        var year = Encoding.UTF8.GetBytes("{\"godina\":2026}");
        run.Office.Send(new Oe2RacIzvHeader { Id = "z1", RacIzvOp = "ZaprimanjeIzvjestaja", UserId = TaldaRioRun.UserId, CurrentTs = Ts,
          Size = year.Length.ToString(), PartSize = "700" });
        Assert.Equal("", run.Office.Next("Oe2RacIzvHeaderAck").S("ErrorCode"));
        run.Office.Send(new Oe2RacIzvContent { Id = "z1", Part = "1", Data = Convert.ToBase64String(year), Hash = Sha256(year) });
        Assert.Equal("", run.Office.Next("Oe2RacIzvContentAck").S("ErrorCode"));
        var (reportRequest, reportAnswer) = Answer(run.Office, "ZaprimanjeIzvjestaja");
        Assert.Equal("z1", reportRequest);
        var report = JsonDocument.Parse(reportAnswer).RootElement.S("id");
        Ask(run.Office, "p1", "PromjenaPostojecegIzvjestaja", $"{{\"id\":\"{report}\",\"godina\":2027}}", 700);
        Assert.Equal("PROMIJENJEN", JsonDocument.Parse(Ask(run.Office, "i1", "StatusIzvjestaja", report)).RootElement.S("status"));

        // An Id with a folder part would name the request's folder and files: it is refused.
        run.Office.Send(new Oe2RacIzvHeader { Id = "../x1", RacIzvOp = "ZaprimanjeRacuna", UserId = TaldaRioRun.UserId, CurrentTs = Ts,
          Size = "1000", PartSize = "700", Data = Convert.ToBase64String(year), Hash = Sha256(year) });
        Assert.Equal("ERR_CANT_CREATE_FOLDER", run.Office.Next("Oe2RacIzvHeaderAck").S("ErrorCode"));

        // The office takes these two answers' headers but never acks them: they stay unsent.
        Request(run.Office, "i2", "StatusIzvjestaja", report);
        Request(run.Office, "i4", "StatusIzvjestaja", report);
        Assert.Equal("i2", run.Office.Next("RacIzv2oeHeader").S("Id"));
        Assert.Equal("i4", run.Office.Next("RacIzv2oeHeader").S("Id"));
        System.Threading.Thread.Sleep(6000);
        run.Quit();

        run.Start("-X 1");
        foreach (var id in new[] { "i2", "i4" })
        {
          var again = run.Office.Next("RacIzv2oeHeader");
          Assert.Equal(id, again.S("Id"));
          Assert.Contains("PROMIJENJEN", again.S("Data"));
          run.Office.Send(new RacIzv2oeHeaderAck { Id = id, UserId = TaldaRioRun.UserId, RacIzvOp = "StatusIzvjestaja" });
        }
        // Answers go out one at a time: once the next is answered, i2 and i4 are marked sent.
        Ask(run.Office, "i3", "StatusIzvjestaja", report);
        run.Quit();
        Assert.Throws<Xunit.Sdk.XunitException>(() => run.Office.Next("RacIzv2oeHeader", 500));

        var storage = new CezihWsRepository(new NullLogger(), "", "1M", 3, Path.Combine(run.Data, "TaldaRio", TaldaRioRun.UserId),
          "CezihWsStorage", true, true, null, null);
        var init = storage.Init();
        Assert.True(init.Success, init.Error);
        var unsent = storage.FindUnsentResponse();
        Assert.True(unsent.Failure || unsent.Value.Id == "i3");
        foreach (var id in new[] { "r1", "b1", "b2", "s1", "z1", "p1", "i1", "i2", "i4" })
        {
          Assert.NotEqual(StorageConventions.NotSentMark, storage.FindResponseById(id).Value.SentToOeTs);
          Assert.Equal(id, storage.FindRequestById(id).Value.Id);
        }
      }
    }

    /// <summary>Sends one RacIzv request and reads its answer back (Request, then Answer).</summary>
    private static string Ask(Office office, string id, string op, string data, int partSize = 0)
    {
      Request(office, id, op, data, partSize);
      var (answeredId, answer) = Answer(office, op);
      Assert.Equal(id, answeredId);
      return answer;
    }

    /// <summary>
    /// Sends one RacIzv request as the office does (a JSON body in parts of partSize bytes, the first
    /// in the header; a status request carries its argument in the header).
    /// </summary>
    private static void Request(Office office, string id, string op, string data, int partSize = 0)
    {
      if (partSize == 0)
      {
        office.Send(Header(id, op, data));
        Assert.Equal("", office.Next("Oe2RacIzvHeaderAck").S("ErrorCode"));
      }
      else
      {
        var bytes = Encoding.UTF8.GetBytes(data);
        var parts = Enumerable.Range(0, (bytes.Length + partSize - 1) / partSize).Select(i => bytes.Skip(i * partSize).Take(partSize).ToArray()).ToArray();
        office.Send(new Oe2RacIzvHeader { Id = id, RacIzvOp = op, UserId = TaldaRioRun.UserId, CurrentTs = Ts, Size = bytes.Length.ToString(),
          PartSize = partSize.ToString(), Data = Convert.ToBase64String(parts[0]), Hash = Sha256(parts[0]) });
        Assert.Equal("", office.Next("Oe2RacIzvHeaderAck").S("ErrorCode"));
        for (var no = 2; no <= parts.Length; no++)
        {
          office.Send(new Oe2RacIzvContent { Id = id, Part = no.ToString(), Data = Convert.ToBase64String(parts[no - 1]), Hash = Sha256(parts[no - 1]) });
          Assert.Equal("", office.Next("Oe2RacIzvContentAck").S("ErrorCode"));
        }
      }
    }

    /// <summary>Reads the next answer (its request's id and data) back part by part with acks, checking each part's hash.</summary>
    private static (string Id, string Data) Answer(Office office, string op)
    {
      var header = office.Next("RacIzv2oeHeader", 30000);
      var id = header.S("Id");
      Assert.Equal(Sha512(header.S("Data")), header.S("Hash"));
      var answer = new StringBuilder(header.S("Data"));
      office.Send(new RacIzv2oeHeaderAck { Id = id, UserId = TaldaRioRun.UserId, RacIzvOp = op });
      while (answer.Length < int.Parse(header.S("Size")))
      {
        var part = office.Next("RacIzv2oeContent");
        Assert.Equal(Sha512(part.S("Data")), part.S("Hash"));
        answer.Append(part.S("Data"));
        office.Send(new RacIzv2oeContentAck { Id = id, UserId = TaldaRioRun.UserId, Part = part.S("Part") });
      }

      return (id, answer.ToString());
    }

    private static Oe2RacIzvHeader Header(string id, string op, string data) =>
      new Oe2RacIzvHeader { Id = id, RacIzvOp = op, UserId = TaldaRioRun.UserId, CurrentTs = Ts, Data = data };

    private static string Sha256(byte[] data)
    {
      using (var sha = SHA256.Create())
      {
        return Convert.ToBase64String(sha.ComputeHash(data));
      }
    }

    private static string Sha512(string data)
    {
      using (var sha = SHA512.Create())
      {
        return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(data)).Select(b => b.ToString("x2")));
      }
    }
  }
}
