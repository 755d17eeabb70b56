using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using AlmServer;
using Tests.Shared;
using Xunit;

namespace SyreLia.Tests
{
  /// <summary>
  /// One SyreLia install of a test's own: root/VallaNia/25.02.02 holds VallaNia.exe (the install layout
  /// SyreLia starts services from), root/SyreLia/local_config.ini the local config, root/logs the logs;
  /// the AlmServer stand-in (stations, settings, reviews in root/alm) and an Xvfb run for it.
  /// </summary>
  internal sealed class SyreLiaRun : IDisposable
  {
    public readonly string Root = Path.Combine(Path.GetTempPath(), "syrelia-" + Guid.NewGuid().ToString("N"));
    public readonly AlmHttpServer Alm = new AlmHttpServer(0);
    public readonly int MqPort = FreePort();
    public const string Station = "ou1-ws01";
    private readonly XDisplay _xvfb = new XDisplay();
    private Process _syreLia;
    private DateTime _started;

    public string AlmData => Path.Combine(Root, "alm");
    public string Packets => Path.Combine(Root, "packets");
    public string AlmUri => Alm.BaseUri + "cytavia_legion/api_v7";
    private static string Bin => Path.GetDirectoryName(new Uri(typeof(SyreLiaRun).Assembly.CodeBase).LocalPath);

    public SyreLiaRun(string services, string moreIni = "", string managerIni = "")
    {
      Install("VallaNia");
      new StationStore(AlmData).Register(Alm);
      new ReviewStore(AlmData).Register(Alm);
      new PacketStore(Packets, AlmData).Register(Alm);
      new PacketsList(Packets).Register(Alm);
      new AssetStore(AlmData).Register(Alm);
      new ProblemStore(AlmData).Register(Alm);
      Alm.Start();
      Directory.CreateDirectory(Path.Combine(Root, "SyreLia"));
      File.WriteAllText(LocalConfig,
        $"[common]\nstation_id = {Station}\nlegion = CytaviaLegion\ninstall_path = {Root}\nlog_level = debug\n" +
        $"log_directory = {Root}/logs\ndata_directory = {Root}/data\ncytavia_alm_uri = \"{AlmUri}\"\n\n" +
        $"[manager]\ncheck_vpn = no\nmq_port = {MqPort}\nupdate_settings_from_alm = 2s\non_start_service_sequence = {services}\n{managerIni}" +
        "service_check_interval = 1s\n\n[service:VallaNia]\nservice_check_interval = 2s\n" + moreIni.Replace("{manager}", "127.0.0.1:" + MqPort));
    }

    public string Display => _xvfb.Name;

    /// <summary>The install layout of a program built into this output folder: root/Program/25.02.02.</summary>
    public void Install(string program)
    {
      OnDispose(ProgramLock.Manage(program));
      var folder = Directory.CreateDirectory(Path.Combine(Root, program, "25.02.02")).FullName;
      foreach (var f in Directory.GetFiles(Bin).Where(f => f.EndsWith(".dll") || Path.GetFileName(f).StartsWith(program + ".exe")))
        File.Copy(f, Path.Combine(folder, Path.GetFileName(f)));
    }

    /// <summary>A full package (.apf) of a program built into this output folder, in the store at that version.</summary>
    public void Package(string program, string version)
    {
      var src = Directory.CreateDirectory(Path.Combine(Root, "src", program)).FullName;
      foreach (var f in Directory.GetFiles(Bin).Where(f => f.EndsWith(".dll") || Path.GetFileName(f).StartsWith(program + ".exe")))
        File.Copy(f, Path.Combine(src, Path.GetFileName(f)), true);
      var repo = new DirectoryInfo(Bin);
      while (!File.Exists(Path.Combine(repo.FullName, "BackEnd.slnx"))) repo = repo.Parent;
      var make = Process.Start(new ProcessStartInfo("bash", $"\"{repo.FullName}/stubs/AlmServer/make-apf.sh\" full {program} - {version} \"{src}\" \"{Packets}\"")
        { UseShellExecute = false, RedirectStandardOutput = true });
      make.StandardOutput.ReadToEnd();
      Assert.True(make.WaitForExit(60000) && make.ExitCode == 0, "make-apf.sh");
    }

    /// <summary>The ini text the ALM server holds as this station's manager settings.</summary>
    public void AlmSettings(string ini)
    {
      Directory.CreateDirectory(Path.Combine(AlmData, "manager_settings"));
      File.WriteAllText(Path.Combine(AlmData, "manager_settings", Station + ".ini"), ini);
    }

    /// <summary>mono SyreLia.exe -c root/SyreLia/local_config.ini -e c -l root/logs, as a user starts it.</summary>
    public void Start(string args = "")
    {
      var psi = new ProcessStartInfo("mono", $"\"{Path.Combine(Bin, "SyreLia.exe")}\" -c \"{Root}/SyreLia/local_config.ini\" -e c -l \"{Root}/logs\" {args}")
        { UseShellExecute = false, WorkingDirectory = Root };
      psi.EnvironmentVariables["CytaviaLegionLocation"] = Root;
      psi.EnvironmentVariables["CytaviaLegionBaseUri"] = AlmUri;
      psi.EnvironmentVariables["MONO_IOMAP"] = "all";
      psi.EnvironmentVariables["DISPLAY"] = Display;
      if (_timeZone != null) psi.EnvironmentVariables["TZ"] = _timeZone;
      _started = DateTime.UtcNow;
      _syreLia = Process.Start(psi);
    }

    private string _timeZone;

    /// <summary>
    /// A time zone of this run's own (made by zic in Root) whose local midnight comes at the first
    /// full minute after the wait; SyreLia starts in it from now on. Gives that midnight's date.
    /// </summary>
    public string MidnightAfter(TimeSpan wait)
    {
      var midnight = DateTime.UtcNow + wait;
      midnight = new DateTime(midnight.Ticks - midnight.Ticks % TimeSpan.TicksPerMinute, DateTimeKind.Utc).AddMinutes(1);
      int minutes = -(int)midnight.TimeOfDay.TotalMinutes;
      if (minutes < -720) minutes += 1440;
      File.WriteAllText(Path.Combine(Root, "zone"), $"Zone Midnight {(minutes < 0 ? "-" : "")}{Math.Abs(minutes) / 60}:{Math.Abs(minutes) % 60:00} - MID\n");
      var zic = Process.Start(new ProcessStartInfo("zic", $"-d \"{Root}/zones\" \"{Root}/zone\"") { UseShellExecute = false });
      Assert.True(zic.WaitForExit(10000) && zic.ExitCode == 0, "zic");
      _timeZone = Path.Combine(Root, "zones", "Midnight");
      return midnight.AddMinutes(minutes).ToString("yyyy-MM-dd");
    }

    /// <summary>Waits (at most 60 s unless told) for a line of SyreLia's log that matches.</summary>
    public string WaitLog(string pattern, int seconds = 60)
    {
      var until = DateTime.UtcNow.AddSeconds(seconds);
      while (DateTime.UtcNow < until)
      {
        // The log of this run: the newest (the names start with the start time).
        foreach (var log in (Directory.Exists(Path.Combine(Root, "logs")) ? Directory.GetFiles(Path.Combine(Root, "logs"), "*SyreLia.log") : new string[0])
          .Where(l => new FileInfo(l).LastWriteTimeUtc >= _started).OrderBy(l => l).Reverse().Take(1))
        {
          var m = Regex.Match(ReadShared(log), pattern);
          if (m.Success) return m.Value;
        }
        if (_syreLia.HasExited && DateTime.UtcNow > _syreLia.ExitTime.ToUniversalTime().AddSeconds(2))
          throw new TimeoutException("SyreLia ended, waiting for " + pattern);
        Thread.Sleep(200);
      }
      throw new TimeoutException(pattern);
    }

    /// <summary>A file another process is writing.</summary>
    public static string ReadShared(string path)
    {
      using (var s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      using (var r = new StreamReader(s)) return r.ReadToEnd();
    }

    public static void WaitUntil(Func<bool> condition, string what)
    {
      var until = DateTime.UtcNow.AddSeconds(60);
      while (!condition())
      {
        if (DateTime.UtcNow > until) throw new TimeoutException(what);
        Thread.Sleep(200);
      }
    }

    /// <summary>
    /// Ends SyreLia the way the ALM server does: the station is blocked, the next settings reload
    /// asks SyreLia to quit; its "blocked" message box is closed with Return. Gives the exit code.
    /// </summary>
    public int BlockAndWaitExit()
    {
      Directory.CreateDirectory(Path.Combine(AlmData, "blocked"));
      File.WriteAllText(Path.Combine(AlmData, "blocked", Station), "test");
      var until = DateTime.UtcNow.AddSeconds(60);
      while (!_syreLia.WaitForExit(1000))
      {
        if (DateTime.UtcNow > until) throw new TimeoutException("SyreLia exit");
        try
        {
          _xvfb.XDoTool("key Return");
        }
        catch (Win32Exception)
        {
        }
      }
      File.Delete(Path.Combine(AlmData, "blocked", Station));
      return _syreLia.ExitCode & 0xFF;
    }

    /// <summary>xdotool on this run's display, e.g. "search --name X windowfocus key Tab".</summary>
    public void XDoTool(string args) => _xvfb.XDoTool(args);

    public string LocalConfig => Path.Combine(Root, "SyreLia", "local_config.ini");

    public static int FreePort()
    {
      var l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      int port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return port;
    }

    private readonly System.Collections.Generic.List<IDisposable> _toDispose = new System.Collections.Generic.List<IDisposable>();

    public void OnDispose(IDisposable d) => _toDispose.Add(d);

    public void Dispose()
    {
      if (_syreLia != null && !_syreLia.HasExited) _syreLia.Kill();
      foreach (var d in _toDispose) d.Dispose();
      _xvfb.Dispose();
      Alm.Dispose();
      Directory.Delete(Root, true);
    }
  }
}
