using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.FailureHandling;
using Pelneto.Scheduler;

namespace Pelneto.JobScheduler;

/// <summary>
/// Runs named jobs at the times the jobs give; the programs keep it in their context.
/// </summary>
public interface ICytaviaScheduler : IDisposable
{
    Result AddJob(ICytaviaSchedulerJob scheduledJob);
    Result RemoveJobs(List<string> names);
    ICytaviaSchedulerJob? GetJobByName(string name);
    IEnumerable<ICytaviaSchedulerJob> GetJobs();
    Task<Result> RunAsync(CancellationToken ct = default);
    void Stop();
}
