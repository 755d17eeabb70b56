using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlmServer;
using Newtonsoft.Json.Linq;
using Pelneto.Core;
using Tests.Shared;

namespace JalroNex.Tests
{
  /// <summary>
  /// One temp folder with an install root (APLIK with data/), a package store served by the
  /// AlmServer stand-in, and program versions to package; JalroNex runs as SyreLia starts it.
  /// </summary>
  internal sealed class StoreRun : IDisposable
  {
    public const string Program = "VallaNia";
    public readonly string Root = Path.Combine(Path.GetTempPath(), "jalronex-" + Guid.NewGuid().ToString("N"));
    public readonly AlmHttpServer Server;
    public int Downloads;

    public StoreRun()
    {
      Directory.CreateDirectory(Path.Combine(Root, "APLIK", "data"));
      Directory.CreateDirectory(Path.Combine(Root, "store"));
      Server = new AlmHttpServer(0);
      new PacketStore(Path.Combine(Root, "store"), Path.Combine(Root, "storedata")).Register(Server);
      var download = Server["packet_download"];
      Server["packet_download"] = r => { System.Threading.Interlocked.Increment(ref Downloads); return download(r); };
      Server.Start();
    }

    public string ProgramFolder => Path.Combine(Root, "APLIK", Program);

    public string Installed(string version, string file) => Path.Combine(ProgramFolder, version, file);

    /// <summary>Writes a program version's files (name -> text) to src/version.</summary>
    public void Version(string version, IDictionary<string, string> files)
    {
      foreach (var f in files)
      {
        var path = Path.Combine(Root, "src", version, f.Key);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, f.Value);
      }
    }

    /// <summary>Puts a version in place as if an earlier run had installed it.</summary>
    public void Install(string version)
    {
      foreach (var file in Directory.GetFiles(Path.Combine(Root, "src", version), "*", SearchOption.AllDirectories))
      {
        var target = Path.Combine(ProgramFolder, version, file.Substring(Path.Combine(Root, "src", version).Length + 1));
        Directory.CreateDirectory(Path.GetDirectoryName(target));
        File.Copy(file, target);
      }
    }

    /// <summary>make-apf.sh full|diff into the store folder.</summary>
    public void Package(string version, string fromVersion = null)
    {
      var args = fromVersion == null
        ? $"full {Program} net48 {version} src/{version} store"
        : $"diff {Program} net48 {version} src/{version} store {fromVersion} src/{fromVersion}";
      var (code, output) = Start("bash", "\"" + Path.Combine(RepoRoot(), "stubs", "AlmServer", "make-apf.sh") + "\" " + args);
      if (code != 0)
      {
        throw new InvalidOperationException(output);
      }
    }

    /// <summary>mono JalroNex.exe ... against the stand-in; the exit code as the OS reports it.</summary>
    public int Run(string extraArgs = "")
    {
      var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JalroNex.exe");
      var args = $"\"{exe}\" -p {Program} -f \"{ProgramFolder}\" -s station01 -m cytavia -B net48 -t {Server.BaseUri}cytavia_legion/api_v7 -v 1.0.0 {extraArgs}";
      return Start("mono", args).Item1;
    }

    /// <summary>An exit status as a process exit code reads on this OS (8 bits on Unix).</summary>
    public static int Code(CytaviaExitStatus status) => Environment.OSVersion.Platform == PlatformID.Unix ? (int)status & 0xFF : (int)status;

    public List<JObject> Reports()
    {
      var path = Path.Combine(Root, "storedata", PacketStore.UpdateOkFileName);
      return File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Length > 0).Select(JObject.Parse).ToList() : new List<JObject>();
    }

    public string[] VersionFolders() => Directory.GetFileSystemEntries(ProgramFolder).Select(Path.GetFileName).OrderBy(n => n).ToArray();

    public void Dispose()
    {
      Server.Dispose();
      try { Directory.Delete(Root, true); } catch (IOException) { }
    }

    private (int, string) Start(string file, string args) => ProgramRun.Start(Root, file, args);

    private static string RepoRoot()
    {
      var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
      while (!File.Exists(Path.Combine(dir.FullName, "BackEnd.slnx")))
      {
        dir = dir.Parent;
      }

      return dir.FullName;
    }
  }
}
