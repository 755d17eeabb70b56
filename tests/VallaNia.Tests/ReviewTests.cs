using System.IO;
using System.Linq;
using AlmServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace VallaNia.Tests
{
  public class ReviewTests
  {
    /// <summary>
    /// The workstation report is built (WMI and the registry give what Mono has), POSTed to
    /// the ALM review resource (the stand-in, set by -Q) and saved as review.&lt;id&gt;.txt only when
    /// the answer is 200 with the X-aplilegion header.
    /// </summary>
    [Theory]
    [InlineData(200, true, true)]
    [InlineData(200, false, false)]
    [InlineData(500, true, false)]
    public void ReviewIsPostedToTheAlmAndSavedWhenAccepted(int status, bool header, bool saved)
    {
      using (var run = new JanitorRun())
      using (var server = new AlmHttpServer(0))
      {
        var store = new ReviewStore(Path.Combine(run.Root, "alm"));
        server["review"] = r =>
        {
          var answer = store.Review(r);
          answer.StatusCode = status;
          if (!header) answer.Headers.Remove(ReviewStore.AlmHeader);
          return answer;
        };
        server.Start();

        Assert.True(run.Run("review", $"-Q {server.BaseUri}cytavia_legion/api_v7 -v 1.0.0") == 0, run.Output);

        var posted = Directory.GetFiles(store.ReviewFolder, "*.json").Single();
        var report = JObject.Parse(File.ReadAllText(posted));
        var reviewId = (string)report["ReviewId"];
        Assert.Equal(reviewId + ".json", Path.GetFileName(posted));
        Assert.Equal("station01", (string)report["StationId"]);
        Assert.Equal("25.02.01", (string)report["Version"]);
        Assert.False(string.IsNullOrEmpty((string)report["Net"]));

        var reviewFile = run.P("review." + reviewId + ".txt");
        Assert.Equal(saved, File.Exists(reviewFile));
        if (saved)
        {
          Assert.EndsWith("ReviewId: " + reviewId + "\n", File.ReadAllText(reviewFile).Replace("\r\n", "\n"));
        }
      }
    }
  }
}
