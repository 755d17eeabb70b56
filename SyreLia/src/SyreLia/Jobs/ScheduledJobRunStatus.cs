/*
 * Lists job run outcomes; unknown is first, so it is the default value 0.
 */
namespace SyreLia.Jobs
{
    public enum ScheduledJobRunStatus
    {
        unknown,
        ok,
        configError,
        runCountReached,
        notAfterReached,
        notBeforeWaiting,
        cancellationRequested,
        tryLater
    }
}
