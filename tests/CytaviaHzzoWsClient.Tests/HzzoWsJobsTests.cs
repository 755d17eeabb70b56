using System.IO;
using Newtonsoft.Json.Linq;
using Pelneto.Core;
using Xunit;

namespace CytaviaHzzoWsClient.Tests
{
  // The jobs through CytaviaHzzoWsClient.exe as SyreLia starts it, against the real RabbitMQ and the
  // HealthServices stand-in; the test is the office software asking over the bus.
  public class HzzoWsJobsTests
  {
    private const string Person = "<Osoba><MBO>123456789</MBO><OIB>12345678903</OIB><Ime>Ana</Ime><Prezime>Horvat</Prezime>" +
      "<DatumRodjenja>1980-02-03</DatumRodjenja><FLID>F1</FLID><ID>77</ID><OsnovnoOsiguranje>aktivno</OsnovnoOsiguranje>" +
      "<DopunskoOsiguranje>HZZO</DopunskoOsiguranje><VrijediDo>2030-12-31</VrijediDo><Pomagala><Pomagalo>P100</Pomagalo></Pomagala>" +
      "<Glavarine><Glavarina><Djelatnost>OM</Djelatnost><SifraLijecnika>L1</SifraLijecnika><DatumOd>2020-01-01</DatumOd><DatumDo>2023-12-31</DatumDo></Glavarina>" +
      "<Glavarina><Djelatnost>OM</Djelatnost><SifraLijecnika>L2</SifraLijecnika><DatumOd>2024-01-01</DatumOd><DatumDo></DatumDo></Glavarina></Glavarine></Osoba>";

    [Fact]
    public void OsiginfoQueriesAreAnsweredFromTheInsuredPersonsHeld()
    {
      using (var run = new HzzoWsRun())
      {
        File.WriteAllText(Path.Combine(run.HealthData("osiginfo-3"), "123456789.xml"), Person);
        run.Start("dr");

        var byName = run.Ask("getOsigInfoByNameSurnameBirthday", "ana", "HORVAT", "1980-02-03");
        Assert.Equal("", byName.ErrorCode);
        Assert.Equal(new[] { "ana", "HORVAT", "1980-02-03" }, byName.MessageElements);
        var person = JArray.Parse(byName.Result)[0];
        Assert.Equal("123456789", (string)person["MBO"]);
        Assert.Equal("aktivno", (string)person["OsnovnoOsiguranje"]);

        var glavarina = JArray.Parse(run.Ask("getInfoGlavarina", "123456789", "2022-06-01").Result);
        Assert.Equal("L1", (string)Assert.Single(glavarina)["SifraLijecnika"]);

        // A person the service does not hold is its SOAP fault with detail: -103, detail first.
        var unknown = run.Ask("getOsigInfoByFlidId", "F1", "78");
        Assert.Equal("-103", unknown.ErrorCode);
        Assert.StartsWith("Nema osigurane osobe", unknown.ErrorMessage);

        // Each call is reported to SyreLia as a SentMessageToHzzoWs event.
        Assert.NotNull(run.WaitFor(m => m.MsgType == "event" && m.Content.ContainsValue("getInfoGlavarina(123456789,2022-06-01)")));
        // SyreLia's quit ends the run; the program reports its stop.
        run.ManagerStop();
        Assert.Equal(0, run.Exit().Item1);
        Assert.Equal("OK", run.WaitFor(m => m.MsgType == "stop")?.Content["Reason"]);
      }
    }

    // Mono's WCF cannot build InfoOthers' WSHttpBinding (TransportWithMessageCredential): the client's own
    // error path answers -111 with that message, SyreLia gets the problem, and nothing reaches the service.
    [Fact]
    public void InfoOthersAuthorizationAndStornoAnswerTheWcfFailureUnderMono()
    {
      using (var run = new HzzoWsRun())
      {
        run.Start("pharmacy");
        var aut = run.Ask("AutorizacijaOthers", "HZZO", "12345678903", "K1", "2025-02-03T10:00:00", "12.50", "1", "U1");
        Assert.Equal("-111", aut.ErrorCode);
        Assert.Contains("IRequestSessionChannel is not supported", aut.ErrorMessage);
        Assert.NotNull(run.WaitFor(m => m.MsgType == "problem" && m.Content.ContainsValue(aut.ErrorMessage)));
        Assert.Equal("-111", run.Ask("StornoOthers", "HZZO", "12345678903", "K1", "2025-02-03T10:00:00", "12.50", "1", "A1").ErrorCode);
        Assert.False(Directory.Exists(Path.Combine(run.HealthData("InfoOthers"), "aut")));
        Assert.Equal("quit", run.Ask("quit").MessageType);
        Assert.Equal(0, run.Exit().Item1);
      }
    }

    [Fact]
    public void StatsQuitAndBadRequestsAnsweredWithTheirCodes()
    {
      using (var run = new HzzoWsRun())
      {
        run.Start("skzz");
        Assert.Equal("-89", run.Ask("").ErrorCode);
        Assert.Equal("-1", run.Ask("noSuchOp", "1").ErrorCode);
        // A query the mode does not offer, and one with a parameter missing.
        Assert.Equal("-1", run.Ask("getInfoGlavarina", "123456789").ErrorCode);
        Assert.Equal("-98", run.Ask("getOsigInfoByFlidId", "F1").ErrorCode);
        // Dates, amounts and counts that do not parse never reach the service.
        Assert.Equal("ERR_DATETIME_FORMAT", run.Ask("DohvatiOthersNaDan", "HZZO", "12345678903", "3.2.2025").ErrorCode);
        Assert.Equal("ERR_DECIMAL_FORMAT", run.Ask("AutorizacijaOthers", "HZZO", "12345678903", "K1", "2025-02-03", "12,5x", "1").ErrorCode);
        Assert.Equal("ERR_SHORT_FORMAT", run.Ask("StornoOthers", "HZZO", "12345678903", "K1", "2025-02-03", "12.50", "40000", "A1").ErrorCode);

        Assert.Equal("-103", run.Ask("getOsigInfoByMbo", "111").ErrorCode);

        // Counted: the calls that came back with an answer, the service's faults and format errors included.
        var stats = JObject.Parse(run.Ask("stats").Result);
        Assert.Equal(1, (int)stats["getOsigInfoByMbo"]["Count"]);
        Assert.Equal(1, (int)stats["DohvatiOthersNaDan"]["Count"]);
        Assert.Equal(0, (int)stats["getOsigInfoByFlidId"]["Count"]);

        Assert.Equal("quit", run.Ask("quit").MessageType);
        Assert.Equal(0, run.Exit().Item1);
      }
    }
  }
}
