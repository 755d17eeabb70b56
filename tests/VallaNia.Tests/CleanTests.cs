using System;
using System.IO;
using Pelneto.FileSystem;
using Pelneto.Log;
using VallaNia.DiskCleaner;
using Xunit;

namespace VallaNia.Tests
{
  public class CleanTests
  {
    /// <summary>
    /// One clean run on a made-up tree with files on both sides of each cut-off: what is
    /// deleted, what moves to history\...\yyyy\mm, which month folders become 7z archives.
    /// </summary>
    [Fact]
    public void CleanDeletesMovesAndCompressesByTheRules()
    {
      using (var run = new JanitorRun())
      {
        var now = run.Now;
        var today = now.Date;
        var old = new DateTime(now.Year, now.Month, 1).AddMonths(-2).AddDays(9); // a finished month
        var yesterday = today.AddHours(-12);
        var db = now.AddDays(-70);
        string Log(DateTime d) => d.ToString("yyyyMMdd") + "_080000_VallaNia.log";

        run.File(Path.Combine(run.Logs, Log(old)), old);
        run.File(Path.Combine(run.Logs, Log(yesterday)), yesterday);
        run.File(run.P("review." + old.ToString("yyyyMMdd") + "120000.a.txt"), old);
        var lastReview = run.File(run.P("review." + yesterday.ToString("yyyyMMdd") + "120000.b.txt"), yesterday);
        run.File(run.P("SyreLia", "manager_" + db.ToString("yyyyMM") + ".sqlite"), db);
        var liveDb = run.File(run.P("SyreLia", "manager_" + today.ToString("yyyyMM") + ".sqlite"), yesterday);
        // a month folder holding one file newer than the cut-off stays as it is
        var blocked = old.AddMonths(-1);
        var blockedOld = run.File(run.P("history", "logs", blocked.ToString("yyyy"), blocked.ToString("MM"), Log(blocked)), blocked);
        var blockedNew = run.File(run.P("history", "logs", blocked.ToString("yyyy"), blocked.ToString("MM"), "late.log"), now.AddHours(-1));
        // delete: older than 2 days (SolteVex, TaldaRio), 93 days (SolriVik), 31 days (ALM reports)
        var signerOld = run.File(run.P("SolteVex", "sub", "a.tmp"), now.AddDays(-3));
        var signerNew = run.File(run.P("SolteVex", "b.tmp"), now.AddDays(-1));
        var wsOld = run.File(run.P("TaldaRio", "a.xml"), now.AddDays(-3));
        var cezdlihOld = run.File(run.P("SolriVik", "a.json"), now.AddDays(-94));
        var cezdlihNew = run.File(run.P("SolriVik", "b.json"), now.AddDays(-92));
        var reportOld = run.File(run.P("fatal", "r1.dat"), today.AddDays(-32));
        var reportNew = run.File(run.P("fatal", "r2.dat"), today.AddDays(-30));
        // prune: archives and backup folders older than 365 days
        var a400 = now.AddDays(-400);
        var a300 = now.AddDays(-300);
        var archiveOld = run.File(run.P("history", "logs", a400.ToString("yyyy"), "logs_" + a400.ToString("yyyyMM") + ".7z"), a400);
        var archiveNew = run.File(run.P("history", "logs", a300.ToString("yyyy"), "logs_" + a300.ToString("yyyyMM") + ".7z"), a300);
        var backupOld = run.File(run.P("history", "data", a400.ToString("yyyyMMdd") + "_120000", "x.dl3"), a400);
        var backupNew = run.File(run.P("history", "data", a300.ToString("yyyyMMdd") + "_120000", "x.dl3"), a300);
        var pdf = run.File(Path.Combine(run.Downloads, "cytavia_preview.pdf"), now);
        var otherPdf = run.File(Path.Combine(run.Downloads, "other.pdf"), now);

        Assert.True(run.Run("clean") == 0, run.Output);

        foreach (var gone in new[] { signerOld, wsOld, cezdlihOld, reportOld, archiveOld, backupOld, pdf })
        {
          Assert.False(File.Exists(gone), gone);
        }

        foreach (var kept in new[] { signerNew, cezdlihNew, reportNew, archiveNew, backupNew, otherPdf, lastReview, liveDb, blockedOld, blockedNew })
        {
          Assert.True(File.Exists(kept), kept);
        }

        Assert.False(Directory.Exists(run.P("SolteVex", "sub")));
        Assert.False(Directory.Exists(Path.GetDirectoryName(backupOld)));
        // yesterday's log: moved, its month not finished, so not compressed
        Assert.True(File.Exists(run.P("history", "logs", yesterday.ToString("yyyy"), yesterday.ToString("MM"), Log(yesterday))));
        // the finished months: one archive per month folder, originals and folders removed
        Assert.Equal(new[] { Log(old) }, JanitorRun.ArchiveNames(run.P("history", "logs", old.ToString("yyyy"), "logs_" + old.ToString("yyyyMM") + ".7z")));
        Assert.Equal(new[] { "review." + old.ToString("yyyyMMdd") + "120000.a.txt" }, JanitorRun.ArchiveNames(run.P("history", "VallaNia", old.ToString("yyyy"), "VallaNia_" + old.ToString("yyyyMM") + ".7z")));
        Assert.Equal(new[] { "manager_" + db.ToString("yyyyMM") + ".sqlite" }, JanitorRun.ArchiveNames(run.P("history", "SyreLia", db.ToString("yyyy"), "SyreLia_" + db.ToString("yyyyMM") + ".7z")));
        Assert.False(Directory.Exists(run.P("history", "logs", old.ToString("yyyy"), old.ToString("MM"))));
        Assert.False(Directory.Exists(run.P("history", "VallaNia", old.ToString("yyyy"), old.ToString("MM"))));
        // the log of this run stays where it is written
        Assert.Single(Directory.GetFiles(run.Logs, today.ToString("yyyyMMdd") + "_*_VallaNia.log"));
      }
    }

    /// <summary>
    /// A file goes to history\&lt;area&gt;\yyyy\mm, read from the digits after its prefix and one
    /// separator (logs have no prefix), whatever its write time.
    /// </summary>
    [Theory]
    [InlineData("", "log", "20250110_080000_VallaNia.log", "2025", "01")]
    public void HistoryMonthFolderComesFromTheName(string prefix, string suffix, string name, string yyyy, string mm)
    {
      using (var run = new JanitorRun())
      {
        var file = run.File(run.P("src", name), run.Now);
        var cleaner = new DiskCleanerBase(new NullLogger(), run.Data, "VallaNia", "area");

        cleaner.MoveFilesToHistory(run.P("src"), prefix, suffix, null, 0, DestinationFolderCreateMethods.ByYearMonth);

        Assert.False(File.Exists(file));
        Assert.True(File.Exists(run.P("history", "area", yyyy, mm, name)));
      }
    }
  }
}
