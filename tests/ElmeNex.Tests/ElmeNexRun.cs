using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ElmeNex.Presentation.WinForms;
using Pelneto.Log;
using Pelneto.Security.Dl3;
using Tests.Shared;
using Xunit;

namespace ElmeNex.Tests
{
  /// <summary>
  /// An X display of the tests' own (an Xvfb): WinForms under Mono needs one (ElmeNex's message boxes, its window
  /// and the Application.Exit that ends Main), and the keys pressed to close message boxes stay on it.
  /// </summary>
  public sealed class TestDisplay : IDisposable
  {
    private readonly XDisplay _xvfb = new XDisplay();
    private readonly string _display = Environment.GetEnvironmentVariable("DISPLAY");

    public TestDisplay() => Environment.SetEnvironmentVariable("DISPLAY", _xvfb.Name);

    public void Dispose()
    {
      _xvfb.Dispose();
      Environment.SetEnvironmentVariable("DISPLAY", _display);
    }
  }

  /// <summary>
  /// One temp install root (root/data holds the .dl3 files, root/logs the logs), named to ElmeNex by
  /// CytaviaLegionLocation; ElmeNex runs as its users start it: mono ElmeNex.exe &lt;verb&gt; &lt;options&gt;.
  /// </summary>
  internal sealed class ElmeNexRun : IDisposable
  {
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "elmenex-" + Guid.NewGuid().ToString("N"));

    public string Data => Path.Combine(Root, "data");

    public ElmeNexRun()
    {
      Directory.CreateDirectory(Data);
      Environment.SetEnvironmentVariable("CytaviaLegionLocation", Root);
    }

    public string Dl3(string name, Dictionary<string, string> content)
    {
      var path = Path.Combine(Data, name);
      Assert.True(Dl3SecretsWriter.WriteTo(path, content).Success);
      return path;
    }

    public static Dictionary<string, string> Read(string path)
    {
      var read = new Dl3SecretsReader(new NullLogger()).Read(path);
      Assert.True(read.Success, read.Error);
      return read.Value.AsDictionary();
    }

    /// <summary>
    /// Runs ElmeNex.exe and gives its exit code as Linux reports it (the low 8 bits). A run still going after a
    /// second is taken to wait in a message box: Return is pressed on the display (xdotool) until it ends.
    /// </summary>
    public int Run(params string[] args)
    {
      // CodeBase: the build folder, where ElmeNex.exe has its libraries (Location may be a shadow copy).
      var exe = new Uri(typeof(ConfigForm).Assembly.CodeBase).LocalPath;
      var psi = new ProcessStartInfo("mono", string.Join(" ", new[] { exe }.Concat(args).Select(a => "\"" + a + "\""))) { UseShellExecute = false };
      psi.EnvironmentVariables["MONO_IOMAP"] = "all";
      using (var process = Process.Start(psi))
      {
        var until = DateTime.UtcNow.AddSeconds(30);
        while (!process.WaitForExit(1000))
        {
          if (DateTime.UtcNow > until)
          {
            process.Kill();
            throw new TimeoutException("ElmeNex " + string.Join(" ", args));
          }
          try
          {
            Process.Start(new ProcessStartInfo("xdotool", "key Return") { UseShellExecute = false }).WaitForExit();
          }
          catch (Win32Exception)
          {
          }
        }
        return process.ExitCode & 0xFF;
      }
    }

    public void Dispose()
    {
      Environment.SetEnvironmentVariable("CytaviaLegionLocation", null);
      Directory.Delete(Root, true);
    }
  }
}
