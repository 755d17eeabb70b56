/*
 * Tests CytaviaPrint's file handling: the file-name rule that picks a report type, FsCleaner's
 * pruning of printed documents, and the watcher path from FsController through PrintTaskDispatcher
 * to a print queue. The cleaner test builds real files in a fresh temporary folder and watches
 * deletions arrive as FileDeleteMessage on a MessageHub. The watcher test drives FsController with
 * hand-published FsWatcherMessage events. It also puts RecordingQueue in through the dispatcher's
 * queue factory, so queued file names can be awaited with a timeout. Both tests delete their
 * folder afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using CytaviaPrint.FileSystem;
using CytaviaPrint.Infrastructure;
using CytaviaPrint.Infrastructure.PrintProvider;
using CytaviaPrint.Print;
using CytaviaPrint.StartUp;
using CytaviaPrint.Stats;
using Easy.MessageHub;
using Pelneto.Core;
using Pelneto.Log;
using Xunit;

namespace CytaviaPrint.Tests
{
  public class RuleTests
  {
    // the rule CytaviaPrintService gives its SelectPrintQueueByFileName
    private const string FileNameRule = @"^cytavia_([^_]+)_.+\.pdf$";

    /// <summary>
    /// The cases expect the rule to be matched against the file name alone and without regard to
    /// case. A directory part is ignored, so the last case gives None even though its folder name
    /// matches. A name with no second underscore fails the pattern, and a captured word that is no
    /// ReportTypeEnum value, such as b5, also gives None.
    /// </summary>
    [Theory]
    [InlineData("/x/cytavia_a4_123.pdf", ReportTypeEnum.a4)]
    [InlineData("cytavia_LABEL_1.PDF", ReportTypeEnum.label)]
    [InlineData("cytavia_a4.pdf", ReportTypeEnum.None)]
    [InlineData("cytavia_b5_1.pdf", ReportTypeEnum.None)]
    [InlineData("/cytavia_a4_1/report_a4_1.pdf", ReportTypeEnum.None)]
    public void ReportTypeComesFromTheFileName(string file, ReportTypeEnum expected)
    {
      Assert.Equal(expected, new SelectPrintQueueByFileName(new NullLogger(), FileNameRule).SelectReportType(file));
    }

    /// <summary>Of the printed documents, the newest -K of each type and those younger than -E stay.</summary>
    [Fact]
    public void PrintedDocumentsWithinKeepOrAgeStay()
    {
      var folder = Path.Combine(Path.GetTempPath(), "cytaviaprint-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      try
      {
        var now = DateTime.UtcNow;
        var candidates = new Dictionary<string, DateTime>();
        // Writes a file, sets its write time back by age and records that same time in candidates,
        // so the disk and the dictionary agree on each file's age.
        string Doc(string name, TimeSpan age)
        {
          var path = Path.Combine(folder, name);
          File.WriteAllText(path, name);
          File.SetLastWriteTimeUtc(path, now - age);
          candidates[path] = now - age;
          return path;
        }
        // With keep 1 and a 1 h limit: among a4, _1 (2 h) is newest and stays while _2 (3 h) goes.
        // Among label, _1 (5 min) is newest and _2 (20 min) is younger than 1 h, so only _3 (2 h)
        // is both old and not newest.
        var keptByCount = Doc("cytavia_a4_1.pdf", TimeSpan.FromHours(2));
        var oldA4 = Doc("cytavia_a4_2.pdf", TimeSpan.FromHours(3));
        var newestLabel = Doc("cytavia_label_1.pdf", TimeSpan.FromMinutes(5));
        var keptByAge = Doc("cytavia_label_2.pdf", TimeSpan.FromMinutes(20));
        var oldLabel = Doc("cytavia_label_3.pdf", TimeSpan.FromHours(2));
        var hub = new MessageHub();
        var deleted = new List<string>();
        hub.Subscribe<FileDeleteMessage>(m => deleted.Add(m.FileName));

        new FsCleaner(hub, new NullLogger()).DeleteFileIf(candidates, folder, TimeSpan.FromHours(1), 1, new List<string> { "cytavia_a4_*.pdf", "cytavia_label_*.pdf" });

        // Deletions are expected in pattern order, a4 before label. The deleted paths must also be
        // gone from candidates, with the remaining keys in their original order.
        Assert.Equal(new[] { oldA4, oldLabel }, deleted);
        Assert.Equal(new[] { keptByCount, newestLabel, keptByAge }, candidates.Keys);
        Assert.True(File.Exists(keptByCount) && File.Exists(newestLabel) && File.Exists(keptByAge));
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }

    /// <summary>A file still held by its writer, or still empty, waits and is printed once it is ready.</summary>
    [Fact]
    public void LockedOrEmptyFileWaitsUntilReady()
    {
      var root = Path.Combine(Path.GetTempPath(), "cytaviaprint-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(root, "docs"));
      try
      {
        // no -a, no -m: as SyreLia starts it, their defaults fill in
        var context = new CytaviaPrintContext();
        // ParseCli must report ReadyToStart before any component is built, because the dispatcher
        // and FsController are both given this context.
        Assert.Equal(CytaviaExitStatus.ReadyToStart, context.ParseCli(new[] { "-D", Path.Combine(root, "docs"), "-s", "station01", "-l", Path.Combine(root, "logs"), "--a4", "CytaviaA4" }));
        var hub = new MessageHub();
        var queued = new BlockingCollection<string>();
        // The factory ignores its arguments and returns a RecordingQueue for every report type, so
        // every file the dispatcher accepts lands in queued.
        var dispatcher = new PrintTaskDispatcher(context, hub, new SelectPrintQueueByFileName(context.Logger, FileNameRule), (t, d) => new RecordingQueue(queued));
        var empty = Path.Combine(root, "docs", "cytavia_a4_empty.pdf");
        var locked = Path.Combine(root, "docs", "cytavia_a4_locked.pdf");
        using (var fsController = new FsController(dispatcher, context, hub, context.Logger, context.MainCancellationToken))
        {
          fsController.Run();
          File.WriteAllText(empty, "");
          // FileShare.Read lets others read but not write, so the file stays held by this writer
          // until the stream is disposed.
          using (var writer = new FileStream(locked, FileMode.Create, FileAccess.Write, FileShare.Read))
          {
            writer.Write(new byte[] { 37, 80, 68, 70 }, 0, 4);
            writer.Flush();
            // Both events are published while the lock is held. Neither file may be queued within
            // a second: one is still held, the other has no content.
            hub.Publish(new FsWatcherMessage(FsEvent.Created, empty));
            hub.Publish(new FsWatcherMessage(FsEvent.Created, locked));
            Assert.False(queued.TryTake(out _, 1000));
          }
          // Disposing the writer releases the lock, so the locked file is expected first while the
          // empty file keeps waiting for content.
          Assert.True(queued.TryTake(out var first, 3000));
          Assert.Equal(locked, first);
          File.WriteAllText(empty, PrintRun.Pdf);
          Assert.True(queued.TryTake(out var second, 3000));
          Assert.Equal(empty, second);
          // Cancels the token FsController was given before the using block disposes it.
          context.MainCancel();
        }
      }
      finally
      {
        // The components' threads may still write a last log line into it after MainCancel.
        try { Directory.Delete(root, true); } catch (IOException) { }
      }
    }

    /// <summary>
    /// Only records each requested file name and reports success; it has no consumer and no stats.
    /// </summary>
    private sealed class RecordingQueue : IPrintRequestQueue
    {
      private readonly BlockingCollection<string> _queued;
      public RecordingQueue(BlockingCollection<string> queued) => _queued = queued;
      public Dictionary<ReportTypeEnum, IStatsData> ReportStats => null;
      public bool ProducePrintTask(PrintTaskData request)
      {
        _queued.Add(request.FileName);
        return true;
      }
      public void RunConsumer() { }
      public void StopConsumer() { }
      public void Dispose() { }
    }
  }
}
