using System;
using System.Threading;
using System.Threading.Tasks;
using NCrontab;
using Pelneto.FailureHandling;

namespace Pelneto.Scheduler;

/// <summary>
/// A job run by a sync or an async function (the other one null).
/// Next run: the first at notBefore (or right away without it, or one repeatAfter after the job is
/// first asked when it repeats), then every repeatAfter after the last run, or at each cron
/// occurrence (local time); never after notAfter (default: no end) nor more than maxRunCount
/// times (0: no limit). A run that is already due is given as now, so missed runs are not repeated.
/// </summary>
public class CytaviaSchedulerJob : ICytaviaSchedulerJob
{
    private readonly Func<CancellationToken, Result>? _syncFunc;
    private readonly Func<CancellationToken, Task<Result>>? _asyncFunc;
    private readonly CancellationTokenSource _cancelSource = new();
    private CrontabSchedule? _cron;
    private DateTimeOffset _firstAsked;
    private DateTimeOffset _pendingRunTs;
    private DateTimeOffset _lastRunTs;
    private int _runCount;

    public CytaviaSchedulerJob(string name, Func<CancellationToken, Result>? syncFunc, Func<CancellationToken, Task<Result>>? asyncFunc,
        DateTimeOffset notBefore, DateTimeOffset notAfter, string? cronExpression, TimeSpan repeatAfter, int maxRunCount)
    {
        Name = name;
        _syncFunc = syncFunc;
        _asyncFunc = asyncFunc;
        RunType = syncFunc != null ? CytaviaSchedulerRunType.funcSync
            : asyncFunc != null ? CytaviaSchedulerRunType.funcAsync : CytaviaSchedulerRunType.none;
        NotBefore = notBefore;
        NotAfter = notAfter == default ? DateTimeOffset.MaxValue : notAfter;
        MaxRunCount = maxRunCount;
        RescheduleJob(cronExpression, repeatAfter);
    }

    public string Name { get; }
    public CytaviaSchedulerRunType RunType { get; }
    public DateTimeOffset NotBefore { get; }
    public DateTimeOffset NotAfter { get; }
    public int MaxRunCount { get; }
    public TimeSpan RepeatAfter { get; private set; }
    public string? CronExpression { get; private set; }

    public void RescheduleJob(string? cronExpression, TimeSpan repeatAfter)
    {
        _cron = string.IsNullOrWhiteSpace(cronExpression) ? null : CrontabSchedule.Parse(cronExpression);
        CronExpression = cronExpression;
        RepeatAfter = repeatAfter;
    }

    public DateTimeOffset NextRunTs(DateTimeOffset now)
    {
        if (_cancelSource.IsCancellationRequested || (MaxRunCount > 0 && _runCount >= MaxRunCount))
            return default;
        if (_firstAsked == default)
            _firstAsked = now;

        DateTimeOffset next;
        if (_cron != null)
        {
            var from = now > NotBefore ? now : NotBefore;
            next = new DateTimeOffset(_cron.GetNextOccurrence(from.LocalDateTime));
        }
        else if (_lastRunTs == default)
            next = NotBefore != default ? NotBefore
                : RepeatAfter > TimeSpan.Zero ? _firstAsked + RepeatAfter : _firstAsked;
        else if (RepeatAfter > TimeSpan.Zero)
            next = _lastRunTs + RepeatAfter;
        else
            return default;

        if (next < now)
            next = now;
        if (next > NotAfter)
            return default;
        _pendingRunTs = next;
        return next;
    }

    public Result Run(CancellationToken ct)
    {
        using var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, _cancelSource.Token);
        MarkRun();
        return _syncFunc!(linked.Token);
    }

    public async Task<Result> RunAsync(CancellationToken ct)
    {
        using var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, _cancelSource.Token);
        MarkRun();
        return await _asyncFunc!(linked.Token).ConfigureAwait(false);
    }

    public void Cancel()
    {
        _cancelSource.Cancel();
    }

    private void MarkRun()
    {
        _lastRunTs = _pendingRunTs;
        Interlocked.Increment(ref _runCount);
    }
}
