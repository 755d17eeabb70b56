using System;
using Tests.Shared;
using Xunit;

namespace SyreLia.Tests
{
  /// <summary>
  /// The X display of the windows this test assembly opens in its own process. Mono's WinForms
  /// opens the display once per process, the first time any window code runs, so a test asks for
  /// X before its first window: the first ask starts the Xvfb and sets DISPLAY, the others wait
  /// for it (a module initializer did not make a test on another thread wait under Mono).
  /// Setting DISPLAY is a setenv, which Mono makes with no lock against a thread reading the
  /// environment (for a ProcessStartInfo's variables, say): such a reader can take the array
  /// setenv has just freed, and the test host died of a SIGSEGV. So a test class that asks for X
  /// is in this collection, which runs alone.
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

  [CollectionDefinition(nameof(TestDisplay), DisableParallelization = true)]
  public class TestDisplayCollection
  {
  }
}
