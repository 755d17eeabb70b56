using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Easy.MessageHub;
using Pelneto.Ipc;
using Pelneto.IpcServer;
using Pelneto.Log;
using Tests.Shared;

namespace CytaviaPrint.Tests
{
  /// <summary>
  /// One run of CytaviaPrint.exe on a watched folder of its own, with the test as SyreLia: Pelneto.Services.Common's
  /// SyreLiaMessageServer on a free port receives start/ready/event/stats/stop and sends quit.
  /// </summary>
  internal sealed class PrintRun : IDisposable
  {
    public const string Pdf = "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj\n" +
      "3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]/Contents 4 0 R/Resources<</Font<</F1<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>>>>>>>endobj\n" +
      "4 0 obj<</Length 44>>stream\nBT /F1 24 Tf 72 720 Td (Cytavia test) Tj ET\nendstream endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n";

    public readonly string Root = Path.Combine(Path.GetTempPath(), "cytaviaprint-" + Guid.NewGuid().ToString("N"));
    public readonly BlockingCollection<CytaviaMessage> Messages = new BlockingCollection<CytaviaMessage>();
    public readonly SyreLiaMessageServer Manager;
    private readonly CancellationTokenSource _cts = new CancellationTokenSource();
    private Task<(int, string)> _program;

    public PrintRun()
    {
      Directory.CreateDirectory(Docs);
      var hub = new MessageHub();
      hub.Subscribe<CytaviaMessage>(Messages.Add);
      Manager = new SyreLiaMessageServer(hub, new NullLogger(), "SyreLia", "run-m", Process.GetCurrentProcess().Id, FreePort(), _cts.Token);
      Manager.Start();
    }

    public string Docs => Path.Combine(Root, "docs");

    public string Doc(string name, DateTime? lastWriteUtc = null)
    {
      var path = Path.Combine(Docs, name);
      File.WriteAllText(path, Pdf);
      if (lastWriteUtc.HasValue) File.SetLastWriteTimeUtc(path, lastWriteUtc.Value);
      return path;
    }

    /// <summary>Starts mono CytaviaPrint.exe and waits for its ready.</summary>
    public void Start(string args)
    {
      var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CytaviaPrint.exe");
      var cli = $"\"{exe}\" -D \"{Docs}\" -s station01 -n 4 -l \"{Path.Combine(Root, "logs")}\" -a 127.0.0.1:{FreePort()} -m 127.0.0.1:{Manager.MyPort} -P {args}";
      _program = Task.Run(() => ProgramRun.Start(Root, "mono", cli));
      if (Next("ready", 30000) == null) throw new TimeoutException("no ready: " + Stop().Item2);
    }

    /// <summary>The next message of that type from CytaviaPrint, or null after the wait.</summary>
    public CytaviaMessage Next(string msgType, int ms = 15000)
    {
      var sw = Stopwatch.StartNew();
      while (Messages.TryTake(out var m, Math.Max(0, ms - (int)sw.ElapsedMilliseconds)))
      {
        if (m.MsgType == msgType) return m;
      }
      return null;
    }

    /// <summary>IPC quit as SyreLia sends it; the exit code and what the program printed.</summary>
    public (int, string) Stop()
    {
      Manager.SendStop();
      return _program.Result;
    }

    /// <summary>
    /// The numbers of the jobs CUPS has completed on a queue ("CytaviaA4-65 ..."). CUPS keeps only its
    /// last 500 jobs, so on a machine that has printed that many their count no longer grows.
    /// </summary>
    public static int[] CompletedJobs(string queue)
    {
      var psi = new ProcessStartInfo("lpstat", "-W completed -o " + queue) { UseShellExecute = false, RedirectStandardOutput = true };
      using (var p = Process.Start(psi))
      {
        var lines = p.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        p.WaitForExit();
        return lines.Select(l => int.Parse(l.Split(' ')[0].Substring(queue.Length + 1))).ToArray();
      }
    }

    public static bool WaitUntil(Func<bool> condition, int ms = 15000)
    {
      var sw = Stopwatch.StartNew();
      while (!condition())
      {
        if (sw.ElapsedMilliseconds > ms) return false;
        Thread.Sleep(100);
      }
      return true;
    }

    private static int FreePort()
    {
      var l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      int port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return port;
    }

    public void Dispose()
    {
      if (_program != null && !_program.IsCompleted) Stop();
      _cts.Cancel();
      Manager.Dispose();
      try { Directory.Delete(Root, true); } catch (IOException) { }
    }
  }
}
