using System;
using System.Collections.Generic;

namespace Pelneto.Scheduler;

/// <summary>
/// The next time the scheduler wakes and the names of the jobs due then.
/// </summary>
public class NextTimeTorun
{
    public NextTimeTorun(DateTimeOffset nextTimeToRun, List<string> jobsToRun)
    {
        NextTimeToRun = nextTimeToRun;
        JobsToRun = jobsToRun;
    }

    public DateTimeOffset NextTimeToRun { get; }
    public IReadOnlyCollection<string> JobsToRun { get; }
}
