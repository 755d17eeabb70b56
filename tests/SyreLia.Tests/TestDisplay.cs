using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
  /// <summary>The compiler's module initializer marker, which net48 does not hold.</summary>
  [AttributeUsage(AttributeTargets.Method)]
  internal sealed class ModuleInitializerAttribute : Attribute
  {
  }
}

namespace SyreLia.Tests
{
  /// <summary>
  /// The X display of the windows this test assembly opens in its own process. Mono's WinForms
  /// opens the display once per process, the first time any window code runs, so DISPLAY is set
  /// when the assembly loads, before any test.
  /// </summary>
  internal static class TestDisplay
  {
    public static string Name { get; private set; }

    [ModuleInitializer]
    internal static void Start()
    {
      var xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp -screen 0 1024x768x24")
        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
      xvfb.BeginErrorReadLine();
      Name = ":" + xvfb.StandardOutput.ReadLine();
      Environment.SetEnvironmentVariable("DISPLAY", Name);
      EventHandler stop = (s, e) => { if (!xvfb.HasExited) xvfb.Kill(); };
      AppDomain.CurrentDomain.DomainUnload += stop;
      AppDomain.CurrentDomain.ProcessExit += stop;
    }
  }
}
