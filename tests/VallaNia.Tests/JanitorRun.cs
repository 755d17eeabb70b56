using System;
using System.IO;
using System.Linq;
using SevenZip;
using Tests.Shared;

namespace VallaNia.Tests
{
  /// <summary>
  /// One temp folder holding an install root (APLIK with logs/ and data/) and a downloads folder;
  /// VallaNia runs as its users run it, with CytaviaLegionLocation, -l, -d and -P all pointing
  /// inside it. The company folders (CommonApplicationData\Pelneto and "Pelneto d.o.o") have no
  /// setting: under Mono they are fixed under /usr/share. The programs themselves keep the machine
  /// id in the first, which clean prunes as on any station; the second, which clean deletes whole
  /// and no program writes, refuses a run when it exists.
  /// </summary>
  internal sealed class JanitorRun : IDisposable
  {
    public readonly string Root = Path.Combine(Path.GetTempPath(), "vallania-" + Guid.NewGuid().ToString("N"));
    public readonly DateTime Now = DateTime.UtcNow;

    public JanitorRun()
    {
      Directory.CreateDirectory(Logs);
      Directory.CreateDirectory(Data);
      Directory.CreateDirectory(Downloads);
    }

    public string Logs => Path.Combine(Root, "APLIK", "logs");
    public string Data => Path.Combine(Root, "APLIK", "data");
    public string Downloads => Path.Combine(Root, "Downloads");

    public string P(params string[] parts) => Path.Combine(new[] { Data }.Concat(parts).ToArray());

    /// <summary>Writes a file with the given last write time (UTC).</summary>
    public string File(string path, DateTime lastWriteUtc)
    {
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      System.IO.File.WriteAllText(path, Path.GetFileName(path));
      System.IO.File.SetLastWriteTimeUtc(path, lastWriteUtc);
      return path;
    }

    public static string[] ArchiveNames(string archive)
    {
      using (var x = new SevenZipExtractor(archive))
      {
        return x.ArchiveFileData.Select(f => f.FileName).ToArray();
      }
    }

    /// <summary>What the last run printed.</summary>
    public string Output { get; private set; }

    /// <summary>mono VallaNia.exe &lt;verb&gt; ... ; the exit code.</summary>
    public int Run(string verb, string extraArgs = "")
    {
      var oldCompany = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelneto d.o.o");
      if (Directory.Exists(oldCompany))
      {
        throw new InvalidOperationException("VallaNia deletes " + oldCompany + " and no setting moves it: not run here.");
      }

      var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VallaNia.exe");
      int code;
      using (ProgramLock.Run("VallaNia"))
        (code, Output) = ProgramRun.Start(Root, "mono", $"\"{exe}\" {verb} -s station01 -n 4 -l \"{Logs}\" -d \"{Data}\" -P \"{Downloads}\" {extraArgs}");
      return code;
    }

    public void Dispose()
    {
      try { Directory.Delete(Root, true); } catch (IOException) { }
    }
  }
}
