using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Pelneto.CezdlihStorage;
using Tests.Shared;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SolriVik.Tests
{
  // The jobs through SolriVik.exe as SyreLia starts it, against the real RabbitMQ and the
  // HealthServices stand-in; the test is the office software on the bus.
  public class SolriVikJobsTests
  {
    [Fact]
    public void ListOfBookedPatientsIsAnsweredForTheInstitutionAndDay()
    {
      using (var run = new SolriVikRun())
      {
        var bookings = run.HealthUri + "DohvatListeNarucenihPacijenata";
        using (var web = new WebClient())
        {
          web.UploadString(bookings, "{'sifraUstanove':'U1','sifraPunkta':'P1','mbo':'111','datumRodjenja':'1980-02-03T00:00:00Z','datumTermina':'2026-03-02T09:30:00Z'}");
          web.UploadString(bookings, "{'sifraUstanove':'U1','sifraPunkta':'P1','mbo':'222','datumRodjenja':'1990-05-06T00:00:00Z','datumTermina':'2026-03-03T09:30:00Z','datumSljedecegTermina':'2026-04-03T09:30:00Z'}");
          web.UploadString(bookings, "{'sifraUstanove':'U2','sifraPunkta':'P1','mbo':'333','datumRodjenja':'1970-01-01T00:00:00Z','datumTermina':'2026-03-02T10:00:00Z'}");
        }
        run.Start();

        run.Send("EnarucivanjeListaNarucenihRequest", new { ServerId = "s2-1", SifraUstanove = "U1", SifraPunkta = "P1", ApiKey = "k", DatumTermina = "2026-03-02" });
        var answer = run.Receive(run.Replies, "EnarucivanjeListaNarucenihResponse");
        Assert.Equal("s2-1", (string)answer["ServerId"]);
        Assert.Equal("", (string)answer["ErrorMessage"]);
        var patient = Assert.Single(JObject.Parse((string)answer["ResultJson"])["data"]);
        Assert.Equal("111", (string)patient["mbo"]);
        Assert.Equal("P1", (string)patient["sifraPunkta"]);

        // The service's own refusal comes back as the error text.
        run.Send("EnarucivanjeListaNarucenihRequest", new { ServerId = "s2-2", SifraUstanove = "U1", SifraPunkta = "P1", ApiKey = "", DatumTermina = "2026-03-02" });
        answer = run.Receive(run.Replies, "EnarucivanjeListaNarucenihResponse");
        Assert.Equal("s2-2", (string)answer["ServerId"]);
        Assert.StartsWith("apiKey", (string)answer["ErrorMessage"]);

        // SyreLia's IPC quit ends the run as the Quit action does: Logout, stop, exit 0.
        run.QuitFromManager();
        Assert.Equal(0, run.Exit().Item1);
        Assert.NotNull(run.Receive("from_csharp", "Logout"));
      }
    }

    [Fact]
    public void ControlActionsLoginUnknownAndQuit()
    {
      using (var run = new SolriVikRun())
      {
        run.Start();
        var login = run.Receive("from_csharp", "Login");
        Assert.Equal(run.UserId, (string)login["UserId"]);
        Assert.Contains(run.UserId, (string)login["Subject"]);
        Assert.NotNull(run.Receive("from_csharp", "Ready"));

        run.Send("ActionRequest", new { ServerId = "a1", Action = "Login", UserId = run.UserId });
        Assert.Equal(run.UserId, (string)run.Receive("from_csharp", "Login")["UserId"]);

        run.Send("ActionRequest", new { ServerId = "a2", Action = "Restart", UserId = run.UserId });
        var problem = run.Receive("from_csharp", "Problem");
        Assert.Equal("ERR_UNKNOWN_ACTION", (string)problem["ErrorCode"]);
        Assert.Equal("Restart", (string)problem["ErrorMessage"]);

        run.Send("ActionRequest", new { ServerId = "a3", Action = "Quit", Data = "0", UserId = run.UserId });
        Assert.Equal(0, run.Exit().Item1);
        Assert.NotNull(run.Receive("from_csharp", "Logout"));
        Assert.NotNull(run.WaitFor(m => m.MsgType == "stop"));
      }
    }

    /// <summary>
    /// As it runs under Mono: the test reaches the importer, which checks and keeps it, but
    /// Mono's WCF cannot read the importer's ImportTestaResponse (it looks for a wrapper named after
    /// the Task method, ImportTestaAsyncResponse), so the call counts as failed: three tries, 2 s and
    /// 4 s apart, then the answer carries Greska with the last error.
    /// </summary>
    [Fact]
    public void CovidTestImportReachesTheImporterAndIsAnsweredAfterThreeTries()
    {
      using (var run = new SolriVikRun(https: true))
      {
        run.Start();
        run.Send("CovidImporterRequest", new
        {
          ServerId = "s3-1", SifraUstanove = "U1", OznakaTesta = "T-100", VrijemeTesta = "2026-03-02T08:00:00", DatumRezultata = "2026-03-02",
          Mbo = "123456789", Oib = "12345678903", Ime = "Ana", Prezime = "Horvat", DatRodjenja = "1980-02-03", DrzavaPrebivalista = "HR",
          RezultatTesta = 1, VrstaTesta = 2, TestId = 3,
        });
        var answer = run.Receive(run.Replies, "CovidImporterResponse");
        Assert.Equal("s3-1", (string)answer["ServerId"]);
        Assert.Equal(run.UserId, (string)answer["UserId"]);
        Assert.True((bool)answer["Greska"]);
        Assert.NotEmpty((string)answer["Poruka"]);
        var test = XDocument.Load(Path.Combine(run.HealthData("COVID-19_Importer.asmx"), "T-100.xml")).Root;
        Assert.Equal("123456789", test.Elements().Single(e => e.Name.LocalName == "osmbo").Value);
        Assert.True(3 == Regex.Matches(run.HealthCalls, "POST /COVID-19/Importer.asmx -> 200").Count, run.HealthCalls);
      }
    }

    /// <summary>
    /// As it runs under Mono: a CEZDLIH (Lager) and an eVac (ObavijestOCijepljenju) request are
    /// stored, but the signed binding cannot be built (Mono's SecurityBindingElement has no
    /// EnableUnsecuredResponse), so nothing reaches the service, the request stays marked unsent
    /// and no StandardResponse goes out. The stored, unsent request that comes again (the office's
    /// resend) is tried again, not refused as sent; a quit between its tries ends the run at once.
    /// </summary>
    [Fact]
    public void CezdlihAndEVacRequestsAreStoredAndNotAnsweredWhenTheCallFails()
    {
      using (var run = new SolriVikRun(https: true))
      {
        // The service's certificate where the binding looks for it: Root store, DN "O=cezih, C=hr".
        var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        root.Open(OpenFlags.ReadWrite);
        root.Add(new X509Certificate2(TestCertificate.Install("O=cezih, C=hr").RawData));
        root.Close();
        run.Start();
        var lagerRequest = new { ServerId = "s1-1", PorukaId = "p-1", ServerTs = "20260302080000", UserId = run.UserId, SifraUstanove = "U1",
          LagerList = "[{'SifraCjepiva':'C1','Kolicina':5}]" };
        run.Send("LagerRequest", lagerRequest);
        run.Send("ObavijestOCijepljenjuRequest", new { ServerId = "s1-2", PorukaId = "p-2", ServerTs = "20260302080001", UserId = run.UserId,
          OznakaCijepljenja = 7, Oboljenja = "[]", Alergije = "[]", PodaciOLijeku = "[]", PreparatReakcija = "[]", Reakcije = "[]" });
        Assert.Null(run.Receive(run.Replies, "StandardResponse", 15000));
        run.Send("LagerRequest", lagerRequest);
        Assert.Null(run.Receive(run.Replies, "StandardResponse", 10000));
        // A third time, and SyreLia's quit in the pause after its first failed try: the run ends at
        // once, not after the 10 minutes SolriVik waits for answers still in process.
        run.Send("LagerRequest", lagerRequest);
        string Log() => string.Concat(Directory.GetFiles(Path.Combine(run.Root, "logs")).Select(File.ReadAllText));
        const string tries = "SendLagerAsync id=s1-1 porukaId=p-1 prije SlanjeLageraAsync";
        for (var sw = Stopwatch.StartNew(); Regex.Matches(Log(), tries).Count < 7 && sw.ElapsedMilliseconds < 30000;) Thread.Sleep(100);
        Thread.Sleep(500);
        run.QuitFromManager();
        run.Exit();
        var log = Log();
        Assert.DoesNotContain("poruka je ranije poslana", log);
        Assert.Equal(7, Regex.Matches(log, tries).Count);

        var storage = run.Storage();
        var lager = storage.FindRequestById("s1-1").Value;
        Assert.Equal("p-1", lager.PorukaId);
        Assert.Equal("PRIMKA_LAGER_RESPONSE", lager.CezdlihRequest);
        Assert.Equal("0", lager.RequestSentTs);
        Assert.Equal("SLANJE_OBAVIJESTI_O_CIJEPLJENJU_RESPONSE", storage.FindRequestById("s1-2").Value.CezdlihRequest);
        Assert.True(storage.FindResponseById("s1-1").Failure);
        Assert.DoesNotContain("cezdlih", run.HealthCalls);
        Assert.DoesNotContain("evac", run.HealthCalls);
      }
    }

    [Fact]
    public void AnAnswerStoredButNotDeliveredIsSentAgainAtStart()
    {
      using (var run = new SolriVikRun())
      {
        var storage = run.Storage();
        Assert.True(storage.WriteResponse(new StorageResponseDTO
        {
          Id = "s4-1", PorukaId = "p-41", ResponseReceivedTs = "20260302080000", SentToOeTs = "0", CezdlihRequest = "PRIMKA_NARUDZBA_RESPONSE",
          UserId = run.UserId, ResultJson = "{'StatusOdgovora':'OK'}",
        }).Success);
        run.Start();

        var answer = run.Receive(run.Replies, "StandardResponse");
        Assert.Equal("s4-1", (string)answer["ServerId"]);
        Assert.Equal("p-41", (string)answer["PorukaId"]);
        Assert.Equal("PRIMKA_NARUDZBA_RESPONSE", (string)answer["CezdlihRequest"]);
        Assert.Equal("{'StatusOdgovora':'OK'}", (string)answer["ResultJson"]);
        run.Send("ActionRequest", new { Action = "Quit", Data = "0" });
        run.Exit();
        Assert.NotEqual("0", run.Storage().FindResponseById("s4-1").Value.SentToOeTs);
      }
    }
  }
}
