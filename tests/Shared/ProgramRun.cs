using System;
using System.Diagnostics;
using System.IO;

namespace Tests.Shared
{
  /// <summary>
  /// Starts a program of the repo as its users do, inside a test's own folder: the install root is
  /// &lt;root&gt;/APLIK (CytaviaLegionLocation) and backslash paths work (MONO_IOMAP).
  /// </summary>
  public static class ProgramRun
  {
    /// <summary>The exit code and what the program printed; a run over 60 s is killed.</summary>
    public static (int, string) Start(string root, string file, string args)
    {
      var psi = new ProcessStartInfo(file, args)
      {
        UseShellExecute = false,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
        WorkingDirectory = root,
      };
      psi.EnvironmentVariables["CytaviaLegionLocation"] = Path.Combine(root, "APLIK");
      psi.EnvironmentVariables["MONO_IOMAP"] = "all";
      using (var p = Process.Start(psi))
      {
        var output = p.StandardOutput.ReadToEndAsync();
        var error = p.StandardError.ReadToEndAsync();
        if (!p.WaitForExit(60000))
        {
          DumpThreads(p);
          p.Kill();
          throw new TimeoutException(file + " " + args + "\n" + output.Result + error.Result);
        }

        return (p.ExitCode, output.Result + error.Result);
      }
    }

    /// <summary>
    /// A run that does not end: Mono prints the stack of each of its threads to its output on
    /// SIGQUIT, so the failure shows where it waits.
    /// </summary>
    public static void DumpThreads(Process p)
    {
      Process.Start("kill", "-QUIT " + p.Id).WaitForExit();
      p.WaitForExit(3000);
    }
  }
}
