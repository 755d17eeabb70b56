/*
 * Builds a SyreLiaContext from a temporary local_config.ini and an installed test certificate. It
 * then checks the configuration the context yields and how ServiceManager starts services. xUnit
 * runs the constructor before each test and Dispose after it, so every test gets a fresh folder
 * and context. Program launches go through FakeRun, which records each start instead of running
 * anything. Card requirements go through CardOnlyForTaldaRio, which fails only for TaldaRio.
 * Together they let the test count starts across successive CheckServices calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Pelneto.Core;
using Pelneto.IpcServer;
using Pelneto.Log;
using SyreLia.Configuration;
using SyreLia.Services;
using Xunit;

namespace SyreLia.Tests
{
  // The rules the service jobs rest on, on SyreLia's own context as ParseCli builds it from the
  // built-in defaults and a local_config.ini.
  public class ServiceRulesTests : IDisposable
  {
    /// <summary>
    /// A new GUID per instance keeps each test's folder apart from the others and from earlier
    /// runs.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), "syrelia-rules-" + Guid.NewGuid().ToString("N"));
    private readonly SyreLiaContext _context = new SyreLiaContext();

    public ServiceRulesTests()
    {
      Directory.CreateDirectory(_root);
      var ini = Path.Combine(_root, "local_config.ini");
      // The ini points every path under _root and sets the MQ port and start sequence. It also
      // sets a TaldaRio max_content_size of 20, which shows up below as -X 20. Everything else
      // comes from the built-in defaults.
      File.WriteAllText(ini, $"[common]\nstation_id = ou1-ws01\nlegion = CytaviaLegion\ninstall_path = {_root}\n" +
        $"log_directory = {_root}/logs\ndata_directory = {_root}/data\nenvironment = c\n\n[manager]\nmq_port = 20150\n" +
        "on_start_service_sequence = VallaNia, TaldaRio, SolteVex, CytaviaPrint\n\n[service:TaldaRio]\nmax_content_size = 20\n");
      // The certificate's SERIALNUMBER equals the -M argument passed to ParseCli below.
      global::Tests.Shared.TestCertificate.Install("CN=Ana Horvat, SERIALNUMBER=12345678901");
      // ParseCli must return Ok here; otherwise every test in the class fails in setup.
      Assert.Equal(CytaviaExitStatus.Ok, _context.ParseCli(new[] { "-c", ini, "-e", "c", "-n", "3", "-M", "12345678901" }));
    }

    public void Dispose()
    {
      // The context is disposed before its folder is deleted.
      _context.Dispose();
      Directory.Delete(_root, true);
    }

    [Fact]
    public void LocalConfigIsLayeredOverTheDefaultsAndEachServiceGetsItsCommandLine()
    {
      IManagerConfig manager = _context.UnlockManagerConfig();
      Assert.Equal(20150, manager.MqPort);                                    // local
      Assert.Equal(Pelneto.CezihSupport.CezihVpn.AnyConnect, manager.CheckVpn); // default kept
      var services = _context.UnlockServiceConfig();
      // Every service's arguments start with the station id, the -n value written as -n3, and the
      // quoted log folder.
      string common = $"-s ou1-ws01 -n3 -l \"{_root}/logs\"";
      Assert.Equal($"review {common} -m cytavia", services[CytaviaService.VallaNia].ProgramArgs);
      // The ini's max_content_size becomes -X 20; -F 7d and -T256 come from the defaults.
      Assert.Equal($"{common} -ec -a 20145 -d \"{_root}/data\" -X 20 -F 7d -T256", services[CytaviaService.TaldaRio].ProgramArgs);
      Assert.Equal($"{common} -ec -a 20144 -d \"{_root}/data\" -Q 10000", services[CytaviaService.SolteVex].ProgramArgs);
      Assert.StartsWith($"{common} -a 20141", services[CytaviaService.CytaviaPrint].ProgramArgs);
      // ProgramFolder is install_path joined with the service name.
      Assert.Equal(Path.Combine(_root, "TaldaRio"), services[CytaviaService.TaldaRio].ProgramFolder);
    }

    private sealed class FakeRun : IRunProgram
    {
      public readonly List<string> Started = new List<string>();
      public RunResult Execute(string name, string command, string folder, string args)
      {
        // The lock matters because the menu start at the end completes while the test polls this
        // list under the same lock.
        lock (Started) Started.Add(name + " " + args);
        // Execute returns at once with Ok, so by the next check each started service counts as
        // ended.
        return new RunResult { Name = name, Version = "25.02.02", Result = CytaviaExitStatus.Ok };
      }
    }

    private sealed class CardOnlyForTaldaRio : IServiceRequireManager
    {
      /// <summary>
      /// Satisfied is false only for TaldaRio, which keeps TaldaRio from ever being started.
      /// </summary>
      public StartRequirement RequiresSatisfied(string programName, StartRequirementEnum requires, string secretsFilePrefix) =>
        new StartRequirement { Requirement = requires, Satisfied = programName != "TaldaRio" };
      public Pelneto.Core.Property.SlimLockedProperty<int> SmartCardMaxRetry { get; set; }
    }

    [Fact]
    public void AnEndedServiceIsStartedAgainAtItsNextCheckUnlessStoppedOrItsRequirementsFail()
    {
      var run = new FakeRun();
      // The IPC server takes a free port so the test does not depend on a fixed one.
      using (var ipc = new SyreLiaMessageServer(_context.MessageHub, new NullLogger(), "SyreLia", "run", 1, SyreLiaRun.FreePort(), CancellationToken.None))
      using (var manager = new ServiceManager(_context, run, new CardOnlyForTaldaRio(), ipc, CancellationToken.None))
      {
        var vallaNia = _context.UnlockServiceConfig()[CytaviaService.VallaNia];
        var taldaRio = _context.UnlockServiceConfig()[CytaviaService.TaldaRio];
        // The first check starts VallaNia, SolteVex and CytaviaPrint, which makes three starts.
        manager.CheckServices();
        // TaldaRio's requirement fails: never started; the others are, those needing the card with -M.
        Assert.Equal(3, run.Started.Count);
        Assert.DoesNotContain(run.Started, s => s.StartsWith("TaldaRio"));
        Assert.Contains(run.Started, s => s.StartsWith("SolteVex") && s.EndsWith(" -M 12345678901"));
        // A failed requirement is recorded as ErrProcessing on the service's config.
        Assert.Equal(CytaviaExitStatus.ErrProcessing, taldaRio.LastServiceStatus);

        manager.CheckServices();                        // not due yet (24h for VallaNia, the default 30s for the others)
        Assert.Equal(3, run.Started.Count);
        // Moving LastServiceCheck back by one interval makes VallaNia due without waiting out its
        // 24 hours.
        vallaNia.LastServiceCheck -= vallaNia.ServiceCheckInterval;
        manager.CheckServices();                        // due: the ended VallaNia is started again
        Assert.Equal(2, run.Started.FindAll(s => s.StartsWith("VallaNia")).Count);

        manager.StopService(CytaviaService.VallaNia);   // menu stop: left alone
        // The check is made due again, yet after the menu stop no new start may happen.
        vallaNia.LastServiceCheck -= vallaNia.ServiceCheckInterval;
        manager.CheckServices();
        Assert.Equal(2, run.Started.FindAll(s => s.StartsWith("VallaNia")).Count);
        manager.StartService(CytaviaService.VallaNia);  // menu start: checked at once
        // WaitUntil polls under the lock until a third VallaNia start appears.
        SyreLiaRun.WaitUntil(() => { lock (run.Started) return run.Started.FindAll(s => s.StartsWith("VallaNia")).Count == 3; }, "menu start");
      }
    }
  }
}
