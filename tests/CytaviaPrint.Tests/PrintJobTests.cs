using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Pelneto.InternalMessages;
using Pelneto.Ipc;
using Xunit;

namespace CytaviaPrint.Tests
{
  public class PrintJobTests
  {
    /// <summary>
    /// Each cytavia_&lt;type&gt;_*.pdf dropped in the folder is printed on its type's CUPS queue
    /// and reported to the manager; a type with no queue and an unknown type are not printed.
    /// </summary>
    [Fact]
    public void DroppedPdfIsPrintedOnTheQueueOfItsType()
    {
      using (var run = new PrintRun())
      {
        var a4Jobs = PrintRun.CompletedJobs("CytaviaA4").DefaultIfEmpty().Max();
        var labelJobs = PrintRun.CompletedJobs("CytaviaLabel").DefaultIfEmpty().Max();
        run.Start("--a4 CytaviaA4:P:A4:P: -L CytaviaLabel");

        var a4 = run.Doc("cytavia_a4_1.pdf");
        var label = run.Doc("cytavia_label_1.pdf");
        var noQueue = run.Doc("cytavia_a5_1.pdf");
        var noType = run.Doc("cytavia_b5_1.pdf");

        var printed = new[] { run.Next("event"), run.Next("event") }.Select(m => new CytaviaEventMessage(m)).ToList();
        Assert.Equal(new[] { a4, label }, printed.Select(e => e.Request).OrderBy(r => r));
        Assert.All(printed, e => Assert.Equal("0", e.Result));
        Assert.All(printed, e => Assert.Equal("PrintWaitElapsed", e.CytaviaEventType));
        Assert.True(PrintRun.WaitUntil(() => PrintRun.CompletedJobs("CytaviaA4").Count(j => j > a4Jobs) == 1 && PrintRun.CompletedJobs("CytaviaLabel").Count(j => j > labelJobs) == 1));
        Assert.Null(run.Next("event", 2000));
        Assert.True(File.Exists(noQueue) && File.Exists(noType));

        var (code, output) = run.Stop();
        Assert.True(code == 0, output);
        Assert.Equal(1, PrintRun.CompletedJobs("CytaviaA4").Count(j => j > a4Jobs));
      }
    }

    /// <summary>
    /// At start the newest -K documents of each type and those younger than -E stay, older ones
    /// go; on the -C timer a printed document past both rules is deleted, never an unprinted one.
    /// </summary>
    [Fact]
    public void PrintedAndOldDocumentsAreDeletedByTheKeepAndAgeRules()
    {
      using (var run = new PrintRun())
      {
        var now = DateTime.UtcNow;
        var newest = run.Doc("cytavia_a4_new.pdf", now.AddMinutes(-10));
        var young = run.Doc("cytavia_a4_young.pdf", now.AddMinutes(-20));
        var old1 = run.Doc("cytavia_a4_old1.pdf", now.AddHours(-2));
        var old2 = run.Doc("cytavia_a4_old2.pdf", now.AddHours(-3));
        var onlyLabel = run.Doc("cytavia_label_old.pdf", now.AddHours(-5));
        run.Start("--a4 CytaviaA4:P:A4:P: -K 1 -E 1h -C 1s");

        Assert.False(File.Exists(old1) || File.Exists(old2));
        Assert.True(File.Exists(newest) && File.Exists(young) && File.Exists(onlyLabel));

        var notPrinted1 = run.Doc("cytavia_a5_1.pdf", now.AddHours(-2));
        var notPrinted2 = run.Doc("cytavia_a5_2.pdf", now.AddHours(-3));
        var printed = run.Doc("cytavia_a4_printed.pdf", now.AddHours(-2));
        Assert.Equal(printed, new CytaviaEventMessage(run.Next("event")).Request);
        Assert.True(PrintRun.WaitUntil(() => !File.Exists(printed), 5000));
        Assert.True(File.Exists(notPrinted1) && File.Exists(notPrinted2) && File.Exists(newest) && File.Exists(young));
        Assert.Equal(0, run.Stop().Item1);
      }
    }

    /// <summary>
    /// SyreLia's stats request is answered with the print stats sent to the manager address;
    /// its quit ends the program, which says stop and exits with 0.
    /// </summary>
    [Fact]
    public void StatsGoToTheManagerAndQuitEndsTheProgram()
    {
      using (var run = new PrintRun())
      {
        run.Start("--a4 CytaviaA4:P:A4:P:");
        run.Doc("cytavia_a4_1.pdf");
        Assert.NotNull(run.Next("event"));

        var address = run.Manager.IpcClients["CytaviaPrint"].Address;
        Assert.NotNull(run.Manager.SendMessage(address, new CytaviaMessage("stats", new Dictionary<string, string>(), "SyreLia")));
        var a4 = JObject.Parse(run.Next("stats").Content["stats"])["a4"];
        Assert.Equal(1, (int)a4["Count"]);
        Assert.Equal(0, (int)a4["ErrorsCount"]);
        Assert.Equal(PrintRun.Pdf.Length, (long)a4["TotalSize"]);

        var (code, output) = run.Stop();
        Assert.True(code == 0, output);
        Assert.NotNull(run.Next("stop"));
        Assert.False(run.Manager.IpcClients.ContainsKey("CytaviaPrint"));
      }
    }
  }
}
