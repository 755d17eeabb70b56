using System;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.FailureHandling;

namespace Pelneto.Scheduler;

/// <summary>
/// How the scheduler calls a job: none is never run.
/// </summary>
public enum CytaviaSchedulerRunType
{
    none,
    funcSync,
    funcAsync
}

/// <summary>
/// A named job of CytaviaScheduler. NextRunTs gives default when the job is not to run again.
/// </summary>
public interface ICytaviaSchedulerJob
{
    string Name { get; }
    CytaviaSchedulerRunType RunType { get; }
    DateTimeOffset NotBefore { get; }
    DateTimeOffset NotAfter { get; }
    int MaxRunCount { get; }
    TimeSpan RepeatAfter { get; }
    string? CronExpression { get; }
    DateTimeOffset NextRunTs(DateTimeOffset now);
    Result Run(CancellationToken ct);
    Task<Result> RunAsync(CancellationToken ct);
    void RescheduleJob(string? cronExpression, TimeSpan repeatAfter);
    void Cancel();
}
