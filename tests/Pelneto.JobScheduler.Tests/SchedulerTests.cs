using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.FailureHandling;
using Pelneto.JobScheduler;
using Pelneto.Log;
using Pelneto.Scheduler;
using Xunit;

namespace Pelneto.JobScheduler.Tests
{
  public class SchedulerTests
  {
    [Fact]
    public void JobsRunAtTheirTimesAndAnAddedJobDoesNotRunThemEarly()
    {
      var runs = new ConcurrentQueue<Tuple<string, DateTimeOffset>>();
      var t0 = DateTimeOffset.UtcNow;
      using var scheduler = new CytaviaScheduler(new NullLogger());
      scheduler.AddJob(new CytaviaSchedulerJob("once", ct =>
      {
        runs.Enqueue(Tuple.Create("once", DateTimeOffset.UtcNow));
        return Result.Ok();
      }, null, t0.AddMilliseconds(1200), default, null, TimeSpan.Zero, 1));
      scheduler.AddJob(new CytaviaSchedulerJob("repeat", null, ct =>
      {
        runs.Enqueue(Tuple.Create("repeat", DateTimeOffset.UtcNow));
        return Task.FromResult(Result.Ok());
      }, default, default, null, TimeSpan.FromMilliseconds(400), 2));

      var run = scheduler.RunAsync();
      Thread.Sleep(200);
      // Wakes the waiting scheduler: it plans again, the jobs due later keep their times.
      Assert.True(scheduler.AddJob(new CytaviaSchedulerJob("later", ct => Result.Ok(), null, t0.AddMinutes(1), default, null, TimeSpan.Zero, 1)).Success);
      SpinWait.SpinUntil(() => runs.Count >= 3, 5000);
      scheduler.Stop();
      Assert.True(run.Wait(2000));

      var list = runs.ToList();
      Assert.Equal(new[] { "repeat", "repeat", "once" }, list.Select(r => r.Item1));
      var offsets = list.Select(r => (r.Item2 - t0).TotalMilliseconds).ToList();
      // Never early; the upper bounds only leave room for a busy machine.
      Assert.InRange(offsets[0], 390, 2500);
      Assert.InRange(offsets[1] - offsets[0], 390, 2500);
      Assert.InRange(offsets[2], 1190, 4000);
    }

    [Fact]
    public void AJobChangeWhileAnAsyncJobWaitsOnItsTokenKeepsTheRun()
    {
      var waiting = new ManualResetEventSlim();
      var ranAfter = new ManualResetEventSlim();
      using var scheduler = new CytaviaScheduler(new NullLogger());
      scheduler.AddJob(new CytaviaSchedulerJob("waits", null, async ct =>
      {
        waiting.Set();
        try { await Task.Delay(Timeout.Infinite, ct); } catch (OperationCanceledException) { }
        return Result.Ok();
      }, DateTimeOffset.UtcNow.AddSeconds(-1), default, null, TimeSpan.Zero, 1));
      var run = scheduler.RunAsync();
      Assert.True(waiting.Wait(5000));
      // From a pool thread, as SyreLia's rescheduling may come.
      Assert.True(Task.Run(() => scheduler.AddJob(new CytaviaSchedulerJob("after", ct => { ranAfter.Set(); return Result.Ok(); }, null,
        DateTimeOffset.UtcNow.AddMilliseconds(300), default, null, TimeSpan.Zero, 1))).Wait(5000));
      Assert.True(ranAfter.Wait(5000));
      scheduler.Stop();
      Assert.True(run.Wait(2000));
    }

    // minutes from now: NotBefore, NotAfter (0: none), repeat, the one run done (null: none) -> the next run (null: none)
    [Theory]
    [InlineData(-60, 0, 0, null, 0.0)]      // a one-shot already due runs now
    [InlineData(0, 0, 30, null, 30.0)]      // a repeating job first runs one period on
    [InlineData(0, 20, 30, null, null)]     // ... but not after NotAfter
    [InlineData(-90, 0, 30, -90, 0.0)]      // missed repeats run once now, not once per missed period
    [InlineData(10, 0, 0, 10, null)]        // a one-shot that ran is done
    public void NextRunRule(int notBeforeMin, int notAfterMin, int repeatMin, int? ranAtMin, double? expectedMin)
    {
      var now = new DateTimeOffset(2025, 2, 3, 10, 0, 0, TimeSpan.Zero);
      var job = new CytaviaSchedulerJob("j", ct => Result.Ok(), null,
        notBeforeMin == 0 ? default : now.AddMinutes(notBeforeMin), notAfterMin == 0 ? default : now.AddMinutes(notAfterMin),
        null, TimeSpan.FromMinutes(repeatMin), repeatMin > 0 ? 0 : 1);
      if (ranAtMin.HasValue)
      {
        job.NextRunTs(now.AddMinutes(ranAtMin.Value));
        job.Run(CancellationToken.None);
      }
      var next = job.NextRunTs(now);
      Assert.Equal(expectedMin, next == default ? (double?)null : (next - now).TotalMinutes);
    }

    [Fact]
    public void CronGivesTheNextLocalOccurrence()
    {
      var now = new DateTimeOffset(new DateTime(2025, 2, 3, 10, 0, 0, DateTimeKind.Local));
      var job = new CytaviaSchedulerJob("c", ct => Result.Ok(), null, default, default, "30 3 * * *", TimeSpan.Zero, 0);
      Assert.Equal(new DateTimeOffset(new DateTime(2025, 2, 4, 3, 30, 0, DateTimeKind.Local)), job.NextRunTs(now));
    }
  }
}
