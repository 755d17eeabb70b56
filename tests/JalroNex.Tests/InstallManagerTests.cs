/*
 * End-to-end tests of JalroNex installing VallaNia versions from a package store that StoreRun
 * serves. Each test declares versions by their file contents, marks some as installed, offers full
 * or diff packages and runs the installer. It then checks the exit code, the version folders, the
 * download count and the install reports sent to the store. V1 and V2 differ in VallaNia.exe and
 * New.txt but share Common.dll and lang/hr.txt, which are the files a diff package can take from
 * the installed version.
 */
using System.Collections.Generic;
using System.IO;
using Pelneto.Core;
using Xunit;

namespace JalroNex.Tests
{
  /// <summary>JalroNex runs (mono JalroNex.exe) against the AlmServer package store stand-in.</summary>
  public class InstallManagerTests
  {
    private static readonly Dictionary<string, string> V1 = new Dictionary<string, string>
    {
      ["VallaNia.exe"] = "VallaNia 25.01.01", ["Common.dll"] = "common 1", ["lang/hr.txt"] = "hr=1",
    };

    private static readonly Dictionary<string, string> V2 = new Dictionary<string, string>
    {
      ["VallaNia.exe"] = "VallaNia 25.02.01", ["Common.dll"] = "common 1", ["lang/hr.txt"] = "hr=1", ["New.txt"] = "new in 2",
    };

    [Fact]
    public void FullPackageInstallsIntoAnEmptyFolderAndIsReported()
    {
      using (var run = new StoreRun())
      {
        run.Version("25.01.01", V1);
        run.Package("25.01.01");

        Assert.Equal(0, run.Run());

        Assert.Equal(new[] { "25.01.01" }, run.VersionFolders());
        foreach (var f in V1)
        {
          Assert.Equal(f.Value, File.ReadAllText(run.Installed("25.01.01", f.Key)));
        }

        var report = Assert.Single(run.Reports());
        Assert.Equal("VallaNia", (string)report["Name"]);
        Assert.Equal("station01", (string)report["StationId"]);
        Assert.Equal("25.01.01", (string)report["CurrentVersion"]);
        // With no installed version, the report names 0.0.0 as the version installed from.
        Assert.Equal("0.0.0", (string)report["FromVersion"]);
      }
    }

    [Fact]
    public void DiffPackageTakesUnchangedFilesFromTheCurrentVersion()
    {
      using (var run = new StoreRun())
      {
        run.Version("25.01.01", V1);
        run.Version("25.02.01", V2);
        run.Install("25.01.01");
        run.Package("25.02.01", "25.01.01");

        Assert.Equal(0, run.Run());

        // The previous version's folder stays beside the new one.
        Assert.Equal(new[] { "25.01.01", "25.02.01" }, run.VersionFolders());
        foreach (var f in V2)
        {
          Assert.Equal(f.Value, File.ReadAllText(run.Installed("25.02.01", f.Key)));
        }

        var report = Assert.Single(run.Reports());
        Assert.Equal("25.02.01", (string)report["CurrentVersion"]);
        Assert.Equal("25.01.01", (string)report["FromVersion"]);
      }
    }

    [Fact]
    public void NothingNewerDownloadsNothingAndKeepsTheCurrentAndOnePreviousVersion()
    {
      using (var run = new StoreRun())
      {
        run.Version("25.01.01", V1);
        run.Version("25.02.01", V2);
        run.Version("25.03.01", V2);
        run.Install("25.01.01");
        run.Install("25.02.01");
        run.Install("25.03.01");
        // The store holds the newest version's full package, which it names to a station that has it.
        run.Package("25.03.01");
        run.Package("25.03.01", "25.02.01");

        Assert.Equal(0, run.Run());

        // Of three installed versions the oldest folder is removed, and since nothing newer is
        // offered nothing is downloaded or reported.
        Assert.Equal(new[] { "25.02.01", "25.03.01" }, run.VersionFolders());
        Assert.Equal(0, run.Downloads);
        Assert.Empty(run.Reports());
      }
    }

    [Fact]
    public void CachedPackageIsInstalledWithoutDownloadAndNothingNewerInstallsNothing()
    {
      using (var run = new StoreRun())
      {
        // -A names a cache folder shared by all three runs; the path is quoted so that a path with
        // spaces stays one argument.
        var cache = "-A \"" + Path.Combine(run.Root, "cache") + "\"";
        run.Version("25.01.01", V1);
        run.Package("25.01.01");
        Assert.Equal(0, run.Run(cache));
        // Deleting the program folder forces a reinstall, which the second run takes from the
        // cache, so the download count stays at 1.
        Directory.Delete(run.ProgramFolder, true);

        Assert.Equal(0, run.Run(cache));
        Assert.Equal(1, run.Downloads);
        Assert.Equal(V1["Common.dll"], File.ReadAllText(run.Installed("25.01.01", "Common.dll")));

        // The third run finds nothing newer; the two reports are those of the two installs.
        Assert.Equal(0, run.Run(cache));
        Assert.Equal(2, run.Reports().Count);
        Assert.Equal(new[] { "25.01.01" }, run.VersionFolders());
      }
    }

    [Fact]
    public void DownloadWithWrongHashFailsAndLeavesTheCurrentVersionActive()
    {
      using (var run = new StoreRun())
      {
        run.Version("25.01.01", V1);
        run.Version("25.02.01", V2);
        run.Install("25.01.01");
        run.Package("25.02.01", "25.01.01");
        var download = run.Server["packet_download"];
        // Wraps the real download handler and flips every bit of the body's middle byte, so the
        // package no longer matches its hash.
        run.Server["packet_download"] = r =>
        {
          var answer = download(r);
          answer.Body[answer.Body.Length / 2] ^= 0xFF;
          return answer;
        };

        Assert.Equal(StoreRun.Code(CytaviaExitStatus.UPDATE_DOWNLOAD_HASH_MISSMATCH), run.Run());

        Assert.DoesNotContain("25.02.01", run.VersionFolders());
        Assert.Equal(V1["VallaNia.exe"], File.ReadAllText(run.Installed("25.01.01", "VallaNia.exe")));
        // The current version must stay active: its files are unchanged and no .disabled marker
        // appears in its folder.
        Assert.False(File.Exists(run.Installed("25.01.01", ".disabled")));
        Assert.Empty(run.Reports());
      }
    }

    [Fact]
    public void LocallyChangedFileRejectsTheDiffAndTheRetryInstallsTheFullPackage()
    {
      using (var run = new StoreRun())
      {
        run.Version("25.01.01", V1);
        run.Version("25.02.01", V2);
        run.Install("25.01.01");
        // The local change makes the diff fail against the installed files. The full package
        // offered second is then downloaded, giving two downloads and a report with FromVersion
        // 0.0.0, as for a fresh install.
        File.WriteAllText(run.Installed("25.01.01", "Common.dll"), "changed here");
        run.Package("25.02.01", "25.01.01");
        run.Package("25.02.01");

        Assert.Equal(0, run.Run());

        Assert.Equal(2, run.Downloads);
        Assert.Equal(V2["Common.dll"], File.ReadAllText(run.Installed("25.02.01", "Common.dll")));
        Assert.Equal("0.0.0", (string)Assert.Single(run.Reports())["FromVersion"]);
      }
    }
  }
}
