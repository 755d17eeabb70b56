using System;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalraVex.Tests
{
  public class JobTests
  {
    [Fact]
    public void Smoke()
    {
      using (var run = new CalraVexRun())
      {
        run.Start();
        try { run.AnswerConfig(); } catch (Exception e) { throw new Exception(run.Output, e); }
        var up = run.Messages.Next("client_status", TimeSpan.FromSeconds(60));
        Assert.Equal("up", (string)up["Status"]);
        Assert.Equal(0, run.Quit());
      }
    }
  }
}
