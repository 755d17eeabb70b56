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
    public void S2_ListOfBookedPatientsIsAnsweredForTheInstitutionAndDay()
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
      }
    }

    [Fact]
    public void S4_ControlActionsLoginUnknownAndQuit()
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
  }
}
