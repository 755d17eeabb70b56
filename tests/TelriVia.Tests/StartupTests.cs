using System;
using System.IO;
using Tests.Shared;
using Xunit;

namespace TelriVia.Tests
{
  public class StartupTests
  {
    /// <summary>Without a card reader (-I) or without any identity the run ends before RabbitMQ with its status (8 bits on Linux).</summary>
    [Fact]
    public void NoCardOrNoUserEndsWithItsExitStatus()
    {
      var root = Path.Combine(Path.GetTempPath(), "telrivia-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(root);
      try
      {
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelriVia.exe");
        var common = $"\"{exe}\" -a 127.0.0.1:1 -m 127.0.0.1:2 -s station-1 -P -d \"{root}\" -l \"{root}\"";
        var (code, output) = ProgramRun.Start(root, "mono", common + " -I card-1");
        Assert.True(code == (-4001 & 0xff), output); // SmartCardProblem: Pelneto.CezihCard finds no card
        (code, output) = ProgramRun.Start(root, "mono", common);
        Assert.True(code == (-1104 & 0xff), output); // CommandLineParserProblem: neither -I nor -M
      }
      finally
      {
        Directory.Delete(root, true);
      }
    }
  }
}
