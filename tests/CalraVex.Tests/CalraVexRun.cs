using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Easy.MessageHub;
using Newtonsoft.Json;
using Pelneto.Extensions;
using Pelneto.IpcServer;
using Pelneto.Log;
using Pelneto.Security.Dl3;
using Tests.Shared;
using Xunit;
using static Pelneto.Security.Dl3.Dl3SecretConvention;

namespace CalraVex.Tests
{
  /// <summary>
  /// A temp folder (data, logs, the user's .dl3), two vhosts of its own (control bus from the
  /// .dl3, message bus from the AppConfig part the test sends) and the user's certificate;
  /// CalraVex.exe runs as SyreLia starts it, with -P and -v i.
  /// </summary>
  internal sealed class CalraVexRun : IDisposable
  {
    public const string UserId = "12345678901";
    /// <summary>The application id: the integration component keeps its storage under it.</summary>
    public readonly string Aid = new Random().Next(100000, 999999).ToString();
    /// <summary>The address of the CEZIH service the GP visit report goes to (none: in process).</summary>
    public string GpUrl;
    public static readonly string ExeFolder = AppDomain.CurrentDomain.BaseDirectory;
    public readonly string Root = Path.Combine(Path.GetTempPath(), "calravex-" + Guid.NewGuid().ToString("N"));
    public readonly string Station = "st" + Guid.NewGuid().ToString("N").Substring(0, 8);
    public readonly string ControlVhost, MessageVhost;
    private readonly string _user, _password = "p" + Guid.NewGuid().ToString("N");
    private Process _process;
    private readonly CancellationTokenSource _cts = new CancellationTokenSource();
    private readonly SyreLiaMessageServer _manager;
    private readonly int _managerPort = FreePort();
    public Office Control, Messages;
    public string Output = string.Empty;

    public CalraVexRun()
    {
      ControlVhost = Station + "_control";
      MessageVhost = Station + "_messages";
      _user = Station;
      Rabbit.EnsureVhost(ControlVhost, _user, _password);
      Rabbit.EnsureVhost(MessageVhost, _user, _password);
      TestCertificate.Install("CN=Ana Horvat, SERIALNUMBER=" + UserId);
      Directory.CreateDirectory(Path.Combine(Root, "data"));
      Assert.True(Dl3SecretsWriter.WriteTo(Path.Combine(Root, "data", "calravex_" + UserId + ".dl3"), new Dictionary<string, string>
      {
        [RmqServer] = "127.0.0.1", [RmqPort] = "5672", [FenmeNexVHost] = ControlVhost, [User] = _user, [Password] = _password,
        [Dl3SecretConvention.UserId] = UserId, [RmqUseAmqps] = "false", [DlVersion] = SecretsVersion,
      }).Success);
      // The integration component's licence for the user's activity (G2) and the switch that lets
      // it retry failed messages.
      Directory.CreateDirectory(Path.Combine(ExeFolder, "license", "G2-G5"));
      File.WriteAllText(Path.Combine(ExeFolder, "license", "G2-G5", "hcagent.license"), "licence");
      File.WriteAllText(Path.Combine(ExeFolder, "hcastAPLIK_" + Aid), string.Empty);
      // The manager's side of the IPC, so that start, ready and stop are answered at once.
      _manager = new SyreLiaMessageServer(new MessageHub(), new NullLogger(), "SyreLia", "run-m", Process.GetCurrentProcess().Id, _managerPort, _cts.Token);
      _manager.Start();
      Control = new Office(ControlVhost, _user, _password);
      Messages = new Office(MessageVhost, _user, _password);
    }

    public static int FreePort()
    {
      var l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      var port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return port;
    }

    public void Start()
    {
      var args = $"{Path.Combine(ExeFolder, "CalraVex.exe")} -s {Station} -M {UserId} -d {Root}/data -l {Root}/logs -v i -P -n 4 -a 127.0.0.1:{FreePort()} -m 127.0.0.1:{_managerPort}";
      var psi = new ProcessStartInfo("mono", args)
      {
        UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = ExeFolder,
      };
      psi.EnvironmentVariables["CytaviaLegionLocation"] = Path.Combine(Root, "APLIK");
      psi.EnvironmentVariables["MONO_IOMAP"] = "all";
      _process = Process.Start(psi);
      _process.OutputDataReceived += (s, e) => Output += e.Data + "\n";
      _process.ErrorDataReceived += (s, e) => Output += e.Data + "\n";
      _process.BeginOutputReadLine();
      _process.BeginErrorReadLine();
    }

    /// <summary>Answers CalraVex's config request with the five parts; returns the request.</summary>
    public Newtonsoft.Json.Linq.JObject AnswerConfig(string role = "Doktor")
    {
      var request = Control.Next("config", TimeSpan.FromSeconds(40));
      Control.Send(Station + ".config", "ConfigResponse", new
      {
        Ticket = "t1",
        AppConfig = JsonConvert.SerializeObject(new { Aid, Server = "127.0.0.1", Port = 5672, VHost = MessageVhost, Queue = Station }),
        AppConfigHash = "a1",
        EntIkConfig = JsonConvert.SerializeObject(new { GPInsuranceCompanyEncounterReport_NMW_Url = GpUrl }), EntIkConfigHash = "e1",
        User = JsonConvert.SerializeObject(new
        {
          card_id = "", ime = "Ana", prezime = "Horvat", vrsta_djelatnika = role, mbo = UserId, hzzo_number = "1010000",
          medical_activity = "G2", medical_team = "T1", ulica = "Ilica", kbr = "1", grad = "Zagreb", ptt = "10000", tel = "011234567", drzava = "HR",
        }),
        UserHash = "u1",
        MedicalFacility = JsonConvert.SerializeObject(new[] { new { mf_id = "1", naziv = "Ordinacija", sifra = "0123456", matbr = "1234567", ulica = "Ilica", kbr = "1", grad = "Zagreb", ptt = "10000", tel = "011234567", drzava = "HR" } }),
        MedicalFacilityHash = "m1",
        StornoConfig = "[]", StornoConfigHash = "s1",
      });
      return request;
    }

    /// <summary>The quit command; returns the exit code.</summary>
    public int Quit()
    {
      Control.Send(Station + ".cmd", "CommandToClient", new { Command = "quit" });
      if (!_process.WaitForExit(60000)) ProgramRun.DumpThreads(_process);
      Assert.True(_process.HasExited, "CalraVex did not stop:\n" + Output + string.Join("\n",
        Directory.GetFiles(Path.Combine(Root, "logs")).SelectMany(File.ReadAllLines).Reverse().Take(40).Reverse()));
      return _process.ExitCode;
    }

    /// <summary>Rows of a query on the message and answer partition files of the run.</summary>
    public List<object[]> Query(string kind, string sql)
    {
      var file = Directory.GetFiles(Path.Combine(Root, "data", "CalraVex", UserId), kind == "config" ? "CezihClient24_config.sqlite" : $"CezihClient24.*.{kind}.sqlite").Single();
      var rows = new List<object[]>();
      using (var c = new SQLiteConnection($"Data Source={file};Pooling=False"))
      {
        c.Open();
        using (var r = new SQLiteCommand(sql, c).ExecuteReader())
          while (r.Read())
          {
            var row = new object[r.FieldCount];
            r.GetValues(row);
            rows.Add(row);
          }
      }
      return rows;
    }

    public void Dispose()
    {
      if (_process != null && !_process.HasExited) _process.Kill();
      // The manager's receive loop ends within its 100 ms receive timeout; its socket is closed
      // only after that, not under a receive in progress.
      _cts.Cancel();
      Thread.Sleep(300);
      _manager.GuardedDispose();
      Control.Dispose();
      Messages.Dispose();
      if (Environment.GetEnvironmentVariable("CALRAVEX_KEEP") == null) try { Directory.Delete(Root, true); } catch (IOException) { }
    }
  }
}
