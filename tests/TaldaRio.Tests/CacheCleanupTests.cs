/*
 * Checks the cache cleanup TaldaRio runs at start with -F 3d. Files are written with back-dated
 * timestamps before the service starts. Afterwards only non-empty files newer than three days, and
 * their folders, remain. An Echo round trip then shows the service still answers after the
 * cleanup.
 */
using System;
using System.IO;
using Xunit;

namespace TaldaRio.Tests
{
  public class CacheCleanupTests
  {
    /// <summary>
    /// At start the cache loses files older than -F and empty files, and subfolders left empty;
    /// newer files, their folders and the cache folder itself stay.
    /// </summary>
    [Fact]
    public void OldAndEmptyCacheFilesAreDeletedAtStart()
    {
      using (var run = new TaldaRioRun())
      {
        // Creates any subfolder, writes the text and back-dates the last write time by daysOld
        // days, in UTC.
        string Cached(string name, string text, int daysOld)
        {
          var path = Path.Combine(run.Cache, name);
          Directory.CreateDirectory(Path.GetDirectoryName(path));
          File.WriteAllText(path, text);
          File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddDays(-daysOld));
          return path;
        }

        var old = Cached("old.xml", "x", 4);
        var kept = Cached("kept.xml", "x", 2);
        // The empty file is 0 days old, so it is removed only because it has no content.
        var empty = Cached("empty.xml", "", 0);
        var oldInFolder = Cached(Path.Combine("20260101", "a.xml"), "x", 5);
        var keptInFolder = Cached(Path.Combine("20260102", "b.xml"), "x", 1);

        run.Start("-F 3d");
        Assert.False(File.Exists(old));
        Assert.False(File.Exists(empty));
        // The folder held only the 5-day-old file, so once that file goes the folder is empty and
        // is removed as well.
        Assert.False(Directory.Exists(Path.GetDirectoryName(oldInFolder)));
        Assert.True(File.Exists(kept));
        // The 1-day-old file keeps its folder alive.
        Assert.True(File.Exists(keptInFolder));
        run.Office.Send(new FenmeNexWs.CezihWsRequest { Id = "e1", Op = "Echo", Params = "ping", UserId = TaldaRioRun.UserId, CurrentTs = "2026-01-01T00:00:00Z" });
        Assert.Equal("ping", run.Office.Next("CezihWsResponse").S("Result"));
        run.Quit();
      }
    }
  }
}
