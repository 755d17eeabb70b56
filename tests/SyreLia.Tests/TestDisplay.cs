using System;
using Tests.Shared;

namespace SyreLia.Tests
{
  /// <summary>
  /// The X display of the windows this test assembly opens in its own process. Mono's WinForms
  /// opens the display once per process, the first time any window code runs, so a test asks for
  /// X before its first window: the first ask starts the Xvfb and sets DISPLAY, the others wait
  /// for it (a module initializer did not make a test on another thread wait under Mono).
  /// </summary>
  internal static class TestDisplay
  {
    private static readonly Lazy<XDisplay> Display = new Lazy<XDisplay>(() =>
    {
      var xvfb = new XDisplay();
      Environment.SetEnvironmentVariable("DISPLAY", xvfb.Name);
      EventHandler stop = (s, e) => xvfb.Dispose();
      AppDomain.CurrentDomain.DomainUnload += stop;
      AppDomain.CurrentDomain.ProcessExit += stop;
      return xvfb;
    });

    public static XDisplay X => Display.Value;
  }
}
