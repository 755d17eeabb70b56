using System;
using System.Diagnostics;

namespace Tests.Shared
{
  /// <summary>The real RabbitMQ server on this machine (.ci/run starts it): a test's own vhost and login.</summary>
  public static class Rabbit
  {
    public const int Port = 5672;

    /// <summary>Creates the user (or sets its password), the vhost, and gives the user every right on it.</summary>
    public static void EnsureVhost(string vhost, string user, string password)
    {
      Ctl($"add_user \"{user}\" \"{password}\"", true);
      Ctl($"change_password \"{user}\" \"{password}\"", false);
      Ctl($"add_vhost \"{vhost}\"", true);
      Ctl($"set_permissions -p \"{vhost}\" \"{user}\" \".*\" \".*\" \".*\"", false);
    }

    private static void Ctl(string args, bool mayExist)
    {
      var (code, output) = Tool.Run("rabbitmqctl", args);
      if (code != 0 && !(mayExist && output.Contains("already")))
      {
        throw new InvalidOperationException("rabbitmqctl " + args + ": " + output);
      }
    }
  }

  internal static class Tool
  {
    /// <summary>Runs a command line tool; its exit code and everything it printed.</summary>
    public static (int, string) Run(string file, string args)
    {
      var psi = new ProcessStartInfo(file, args)
      {
        UseShellExecute = false,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
      };
      using (var p = Process.Start(psi))
      {
        var output = p.StandardOutput.ReadToEndAsync();
        var error = p.StandardError.ReadToEndAsync();
        if (!p.WaitForExit(120000))
        {
          p.Kill();
          throw new TimeoutException(file + " " + args);
        }

        return (p.ExitCode, output.Result + error.Result);
      }
    }
  }
}
