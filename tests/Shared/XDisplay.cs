using System;
using System.Diagnostics;
using System.Text;

namespace Tests.Shared
{
  /// <summary>
  /// An X display of the tests' own: an Xvfb on the first free display number, taken once a client
  /// (xdotool) reaches it. An Xvfb that gives no number or no answer is replaced, twice at most; then
  /// the failure carries what the Xvfbs printed. -noreset: an Xvfb resets when its last client leaves,
  /// and refuses a client that connects during the reset (the window right after the xdotool check).
  /// </summary>
  public sealed class XDisplay : IDisposable
  {
    private readonly Process _xvfb;

    public string Name { get; }

    public XDisplay()
    {
      var printed = new StringBuilder();
      for (var attempt = 0; attempt < 3; attempt++)
      {
        var xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp -noreset -screen 0 1280x1024x24")
          { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        xvfb.ErrorDataReceived += (s, e) => { lock (printed) printed.AppendLine(e.Data); };
        xvfb.BeginErrorReadLine();
        var name = ":" + xvfb.StandardOutput.ReadLine();
        if (XDoTool(name, "getdisplaygeometry") == 0)
        {
          (_xvfb, Name) = (xvfb, name);
          return;
        }
        if (!xvfb.HasExited) xvfb.Kill();
      }
      lock (printed) throw new InvalidOperationException("no X display from Xvfb:\n" + printed);
    }

    /// <summary>xdotool on this display, e.g. "search --name X windowfocus key Tab"; its exit code.</summary>
    public int XDoTool(string args) => XDoTool(Name, args);

    private static int XDoTool(string display, string args)
    {
      var psi = new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
      psi.EnvironmentVariables["DISPLAY"] = display;
      using (var p = Process.Start(psi))
      {
        p.StandardOutput.ReadToEnd();
        p.StandardError.ReadToEnd();
        p.WaitForExit();
        return p.ExitCode;
      }
    }

    public void Dispose()
    {
      if (!_xvfb.HasExited) _xvfb.Kill();
      _xvfb.WaitForExit();
    }
  }
}
