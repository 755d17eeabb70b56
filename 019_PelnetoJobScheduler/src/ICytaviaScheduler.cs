using System;
using System.Collections.Generic;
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
    System.Threading.Tasks.Task<Result> RunAsync(System.Threading.CancellationToken ct = default);
}
