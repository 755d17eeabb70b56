using System;
using System.IO;
using System.Linq;
using System.Text;
using FenmeNexWs;
using Xunit;

namespace TaldaRio.Tests
{
  public class CezihWsTests
  {
    /// <summary>
    /// A processing result on the CEZIH WS is listed, fetched and streamed back to the office in
    /// 1 KB parts with acks, then archived; an answer of an operation that gives no file is not
    /// streamed; Login at start, Logout at SyreLia's quit.
    /// </summary>
    [Fact]
    public void ResultIsListedFetchedStreamedAndArchived()
    {
      using (var run = new TaldaRioRun())
      {
        var results = Directory.CreateDirectory(Path.Combine(run.HealthData("cezihws"), "results")).FullName;
        var content = string.Concat(Enumerable.Range(0, 200).Select(i => $"line {i} of the result\n"));
        File.WriteAllText(Path.Combine(results, "r1.txt"), content);
        var login = run.Start();
        Assert.Equal("test-station", login.S("StationId"));
        Assert.Contains(TaldaRioRun.UserId, login.S("Subject"));
        var office = run.Office;

        office.Send(new CezihWsRequest { Id = "1", Op = "GetResultsList", Params = "", UserId = TaldaRioRun.UserId, CurrentTs = "2026-01-01T00:00:00Z" });
        var list = office.Next("CezihWsResponse");
        Assert.Equal("ok", list.S("ErrorCode"));
        Assert.Equal("r1.txt", list.S("Result"));

        office.Send(new CezihWsRequest { Id = "2", Op = "GetResult", Params = "r1.txt", UserId = TaldaRioRun.UserId, CurrentTs = "2026-01-01T00:00:00Z" });
        var fetched = office.Next("CezihWsResponse");
        Assert.Equal("ok", fetched.S("ErrorCode"));
        Assert.Equal(content, File.ReadAllText(fetched.S("Result")));
        var header = office.Next("CezihWsFileHeader");
        Assert.Equal(content.Length.ToString(), header.S("Size"));
        office.Send(new ResponseHeaderAck { Id = header.S("Id"), UserId = TaldaRioRun.UserId });
        var received = new StringBuilder();
        while (received.Length < content.Length)
        {
          var part = office.Next("CezihWsFileContent");
          received.Append(Encoding.UTF8.GetString(Convert.FromBase64String(part.S("Data"))));
          office.Send(new ResponseContentAck { Id = header.S("Id"), Part = part.S("Part"), UserId = TaldaRioRun.UserId });
        }
        Assert.Equal(content, received.ToString());

        office.Send(new CezihWsRequest { Id = "3", Op = "ArchiveResult", Params = "r1.txt", UserId = TaldaRioRun.UserId, CurrentTs = "2026-01-01T00:00:00Z" });
        Assert.Equal("ok", office.Next("CezihWsResponse").S("ErrorCode"));
        Assert.True(File.Exists(Path.Combine(run.HealthData("cezihws"), "archive", "results", "r1.txt")));
        Assert.False(File.Exists(Path.Combine(results, "r1.txt")));

        // A CEZIH WS message the proxy does not serve is answered as unknown.
        office.Send(new CezihWsRequest { Id = "4", Op = "GetEKarton", Params = "k1", UserId = TaldaRioRun.UserId, CurrentTs = "2026-01-01T00:00:00Z" });
        Assert.Equal("ERR_UNKNOWN_REQUEST", office.Next("CezihWsResponse").S("ErrorCode"));

        // An Echo whose text names a file on this station comes back as that text, not as the file.
        var named = Path.Combine(run.Root, "named.txt");
        File.WriteAllText(named, content);
        office.Send(new CezihWsRequest { Id = "5", Op = "Echo", Params = named, UserId = TaldaRioRun.UserId, CurrentTs = "2026-01-01T00:00:00Z" });
        Assert.Equal(named, office.Next("CezihWsResponse").S("Result"));
        Assert.Throws<Xunit.Sdk.XunitException>(() => office.Next("CezihWsFileHeader", 3000));

        var (code, output) = run.Quit();
        Assert.True(code == 0, output);
      }
    }
  }
}
