/*
 * Keeps a list of jobs and runs them on their own timetables in one loop started by RunAsync. Each
 * pass asks every job for its next run time after now, takes the earliest, and gathers every job
 * due at that same instant. It sleeps until then and runs those jobs one after another on the
 * loop's own task. Add, remove and replace calls change the list under _lock. While the loop runs
 * they also swap in a fresh cancellation source and cancel the old one, so the sleep ends early
 * and the loop plans again. Stop, or cancelling the external token, ends the loop through the
 * current token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Scheduler;

namespace Pelneto.JobScheduler;

public class CytaviaScheduler : ICytaviaScheduler, IDisposable
{
    private readonly ILogger _logger;
    private readonly IDateTimeOffset _dateTimeOffset;
    /// <summary>
    /// Every read and write of the list goes through _lock. Names are not checked for uniqueness on
    /// add: the removers and ReplaceJob act on the first match, while GetJobByName throws when two
    /// jobs share a name.
    /// </summary>
    private readonly List<ICytaviaSchedulerJob> _scheduledJobs = new();
    private readonly ReaderWriterLockSlim _lock;
    /// <summary>
    /// Set by the constructor; a non-default token passed to RunAsync replaces it.
    /// </summary>
    private CancellationToken _externalCancellationToken;
    /// <summary>
    /// Assigned in the constructor by RegisterLocalCancellationToken, so Stop, ResetScheduler and
    /// Dispose always find a source, even before RunAsync.
    /// </summary>
    private CancellationTokenSource _internalTokenSource = null!;
    /// <summary>
    /// The token the loop waits on and hands to jobs. When an external token exists it is linked
    /// with it, so cancelling either one cancels this token.
    /// </summary>
    private CancellationToken _ct;
    private bool _isRunning;
    private bool _disposed;
    private static readonly TimeSpan s_maxDelayRounding = TimeSpan.FromMilliseconds(200);
    /// <summary>
    /// A batch that takes at least this long is logged as a warning instead of a debug line.
    /// </summary>
    private static readonly TimeSpan s_durationWarningThreshold = TimeSpan.FromMinutes(1);
    public CytaviaScheduler(ILogger logger, IDateTimeOffset? dateTimeOffset = null, CancellationToken externalCancellationToken = default)
    {
        _logger = logger;
        // Without an injected clock the system clock is used; planning and waiting read it, but
        // the NotAfter checks in AddJob and ReplaceJob use DateTimeOffset.UtcNow directly.
        _dateTimeOffset = dateTimeOffset ?? new SystemDateTimeOffset();
        _externalCancellationToken = externalCancellationToken;
        _lock = new ReaderWriterLockSlim();
        RegisterLocalCancellationToken();
    }
    public DateTimeOffset RunStarted { get; private set; }
    public DateTimeOffset RunStoped { get; private set; }
    /// <summary>
    /// The setter logs only on a real change, so Stop followed by the loop's finally block logs the
    /// stop once.
    /// </summary>
    public bool IsRunning { get => _isRunning; private set
    {
        if (_isRunning != value)
        {
            _isRunning = value;
            _logger.LogDebug(value ? "CytaviaScheduler started" : "CytaviaScheduler stopped");
        }
    } }
    /// <summary>
    /// When the scheduler is not running, only the log line is written.
    /// </summary>
    public void Stop()
    {
        _logger.LogInfo($"CytaviaScheduler stopping...");
        _lock.EnterWriteLock();
        try
        {
            if (IsRunning)
            {
                // Cancelling the internal source also cancels _ct through the link, which wakes
                // the loop's delay and gives the running job a cancelled token.
                _internalTokenSource.Cancel();
                // The loop sees this at its next IsRunning check and returns Ok.
                IsRunning = false;
            }
        }
        finally
        {
            _lock.ExitWriteLock();
        }
    }
    /// <summary>
    /// A job whose NotAfter has already passed, or whose MaxRunCount is negative, is refused with a
    /// failed Result and is not added.
    /// </summary>
    public Result AddJob(ICytaviaSchedulerJob scheduledJob)
    {
        if (scheduledJob.NotAfter < DateTimeOffset.UtcNow)
            return Result.Fail(
                $"{nameof(CytaviaScheduler)}.{nameof(AddJob)} job={scheduledJob.Name} NotAfter={scheduledJob.NotAfter}. Ignoriram job.");

        if (scheduledJob.MaxRunCount < 0)
            return Result.Fail(
                $"{nameof(CytaviaScheduler)}.{nameof(AddJob)} job={scheduledJob.Name} MaxRunCount={scheduledJob.MaxRunCount}. Ignoriram job.");

        LogAddJob(scheduledJob);

        _lock.EnterWriteLock();
        try
        {
            _scheduledJobs.Add(scheduledJob);
        }
        finally
        {
            _lock.ExitWriteLock();
        }

        // Wakes a waiting loop so the new job is taken into the next plan.
        if (IsRunning)
            ResetScheduler();

        return Result.Ok();
    }
    /// <summary>
    /// An empty list returns Ok at once. Otherwise the call succeeds when at least one name was
    /// removed: for names a,b where only a exists, deleted is 1, an error is logged for b, and the
    /// Result is still Ok. Removed jobs are not cancelled here, unlike in RemoveJob.
    /// </summary>
    public Result RemoveJobs(List<string> names)
    {
        string op = $"{nameof(CytaviaScheduler)}.{nameof(RemoveJobs)}(names={string.Join(",", names)})";
        _logger.LogDebug(op);

        if (names.Count == 0)
            return Result.Ok();
        int deleted = 0;
        _lock.EnterWriteLock();
        try
        {
            foreach (var name in names)
            {
                var job = _scheduledJobs.FirstOrDefault(x => x.Name == name);
                if (job == null)
                    _logger.LogError($"{op} ne postoji job");
                else if (_scheduledJobs.Remove(job))
                {
                    deleted++;
                    _logger.LogDebug2($"{op} OK");
                }
                else
                    _logger.LogError($"{op} failed");
            }
        }
        finally
        {
            _lock.ExitWriteLock();
        }
        if (deleted > 0)
        {
            if (IsRunning)
                ResetScheduler();
            return Result.Ok();
        }
        if (deleted >= names.Count)
            return Result.Ok();

        return Result.Fail($"{op} deleted={deleted}, expected={names.Count}");
    }
    /// <summary>
    /// Removes the first job with the name and calls its Cancel while the write lock is still held.
    /// A missing name is logged at info level and returned as a failure.
    /// </summary>
    public Result RemoveJob(string name)
    {
        string op = $"{nameof(CytaviaScheduler)}.{nameof(RemoveJob)}(name={name})";
        _logger.LogDebug(op);

        var result = false;
        _lock.EnterWriteLock();
        try
        {
            var job = _scheduledJobs.FirstOrDefault(x => x.Name == name);
            if (job == null)
            {
                var msg = $"{op} ne postoji job";
                _logger.LogInfo(msg);
                return Result.Fail(msg);
            }
            result = _scheduledJobs.Remove(job);
            job.Cancel();
        }
        finally
        {
            _lock.ExitWriteLock();
        }
        if (result)
        {
            _logger.LogDebug($"{op} OK");
            if (IsRunning)
                ResetScheduler();
            return Result.Ok();
        }
        var msg2 = $"{op} failed";
        _logger.LogInfo(msg2);
        return Result.Fail(msg2);
    }
    /// <summary>
    /// Runs the same checks as AddJob. The old job is removed and cancelled, and the new one added,
    /// inside one write-lock section, so no reader sees the name missing in between. When no job
    /// has the name, the new job is simply added.
    /// </summary>
    public Result ReplaceJob(ICytaviaSchedulerJob scheduledJob)
    {
        string op = $"{nameof(CytaviaScheduler)}.{nameof(ReplaceJob)}(job={scheduledJob.Name})";

        if (scheduledJob.NotAfter < DateTimeOffset.UtcNow)
        {
            string err1 = $"{op} NotAfter={scheduledJob.NotAfter}. Ignoriram job.";
            _logger.LogDebug(err1);
            return Result.Fail(err1);
        }
        if (scheduledJob.MaxRunCount < 0)
        {
            string errMsg = $"{op} MaxRunCount={scheduledJob.MaxRunCount}. Ignoriram job.";
            _logger.LogDebug(errMsg);
            return Result.Fail(errMsg);
        }
        _logger.LogDebug(op);
        _lock.EnterWriteLock();
        try
        {
            var cmd = _scheduledJobs.FirstOrDefault(x => x.Name == scheduledJob.Name);
            if (cmd != null)  // ako job postoji. ukloni ga
            {
                var removed = _scheduledJobs.Remove(cmd);
                if (!removed)
                {
                    var msgErr = $"{op} failed";
                    _logger.LogError(msgErr);
                    return Result.Fail(msgErr);
                }
                else
                    cmd.Cancel();

            }
            LogAddJob(scheduledJob);
            _scheduledJobs.Add(scheduledJob);
        }
        finally
        {
            _lock.ExitWriteLock();
        }
        if (IsRunning)
            ResetScheduler();
        _logger.LogInfo($"{op} scheduled OK");

        return Result.Ok();
    }
    /// <summary>
    /// Jobs are cleared without being cancelled; the logged count is read before the lock is taken.
    /// </summary>
    public void RemoveAllJobs()
    {
        _logger.LogDebug($"{nameof(CytaviaScheduler)}.{nameof(RemoveAllJobs)} count={_scheduledJobs.Count}");
        _lock.EnterWriteLock();
        try
        {
            _scheduledJobs.Clear();
        }
        finally
        {
            _lock.ExitWriteLock();
        }
        if (IsRunning)
            ResetScheduler();
    }
    public ICytaviaSchedulerJob? GetJobByName(string name)
    {
        _lock.EnterReadLock();
        try
        {
            // SingleOrDefault returns null when nothing matches and throws when more than one job
            // has the name.
            return _scheduledJobs.SingleOrDefault(t => t.Name == name);
        }
        finally
        {
            _lock.ExitReadLock();
        }
    }
    public IEnumerable<ICytaviaSchedulerJob> GetJobs()
    {
        _lock.EnterReadLock();
        try
        {
            // Returns a copy so callers can enumerate after the lock is released; the job objects
            // themselves are the same instances.
            return _scheduledJobs.ToList();
        }
        finally
        {
            _lock.ExitReadLock();
        }
    }
    /// <summary>
    /// Returns a failure at once if a loop is already running. Otherwise it plans, sleeps and runs
    /// until the token is cancelled or Stop clears IsRunning, and then returns Ok.
    /// </summary>
    public async Task<Result> RunAsync(CancellationToken ct = default)
    {
        const string op = $"{nameof(CytaviaScheduler)}.{nameof(RunAsync)}";

        if (IsRunning)
            return Result.Fail(op + " is already running");

        _lock.EnterWriteLock();
        try
        {
            // A default token keeps the external token given to the constructor.
            if (ct != default)
                _externalCancellationToken = ct;
            // A new source is needed so that a token cancelled by an earlier Stop does not end
            // this run at once.
            RegisterLocalCancellationToken();
            IsRunning = true;

            RunStarted = DateTimeOffsetPrecise.UtcNow;
        }
        finally
        {
            _lock.ExitWriteLock();
        }
        try
        {
            while (!_ct.IsCancellationRequested)
            {
                if (!IsRunning)
                    return Result.Ok();

                var now = _dateTimeOffset.UtcNow;

                // Planning runs under the read lock, so a job change lands either before or after
                // a whole plan.
                var next = FindNextTimeToRunWithScheduledJobs(now);
                var nextOccurrence = next.NextTimeToRun;
                IReadOnlyCollection<string> jobsToRun = next.JobsToRun;
                var timeToWaitUntilNextSchedule = TimeSpan.Zero;
                // No job reported a next time, so the wait only ends when a reset, Stop or the
                // external token cancels _ct.
                if (jobsToRun.Count == 0)
                {
                    timeToWaitUntilNextSchedule = TaskHelper.InfiniteTimeSpan;
                    _logger.LogInfo($"CytaviaScheduler is waiting for jobs");
                }
                else
                {
                    timeToWaitUntilNextSchedule =
                        (nextOccurrence.Subtract(now)).RoundUp(s_maxDelayRounding);
                    _logger.LogInfo($"{op} scheduling next event:{Environment.NewLine}"
                                    + $" --> nextOccurrence: {nextOccurrence:O}{Environment.NewLine}"
                                    + $" --> timeToWait: {timeToWaitUntilNextSchedule}{Environment.NewLine}"
                                    + $" --> taskIds ({jobsToRun.Count}): {string.Join(", ", jobsToRun.Select(name => name ?? ""))}");
                }
                // Read under the lock: a job change installs a new token before it cancels the old
                // one, so only a cancelled current token means a stop.
                bool hasBeenCancelled = await TaskHelper.LongDelay(_dateTimeOffset, timeToWaitUntilNextSchedule, _ct)
                    .ContinueWith((_) =>
                    {
                        _lock.EnterReadLock();
                        try { return _ct.IsCancellationRequested; }
                        finally { _lock.ExitReadLock(); }
                    });
                // Stop may have run while the loop was waiting.
                if (!IsRunning)
                    return Result.Ok();

                // Only a cancellation of the token that is current after the wait counts as a
                // stop; a reset has already installed a fresh one.
                if (hasBeenCancelled)
                {
                    _logger.LogDebug("CancellationRequested");
                    break;
                }
                // A job change (ResetScheduler) wakes the wait early: plan again instead of
                // running the jobs before their time.
                if (_dateTimeOffset.UtcNow < nextOccurrence)
                    continue;

                ICytaviaSchedulerJob[] scheduledTasksToRun;
                _lock.EnterReadLock();
                try
                {
                    // The jobs are looked up again by name, so a job removed since planning is
                    // skipped. A job replaced under the same name runs as its new instance, and
                    // all jobs sharing a due name run.
                    scheduledTasksToRun = _scheduledJobs.Where(m => jobsToRun.Contains(m.Name)).ToArray();
                }
                finally
                {
                    _lock.ExitReadLock();
                }
                if (scheduledTasksToRun.Length != 0)
                {
                    // execute it

                    var signalTime = _dateTimeOffset.UtcNow;
                    // Positive when the jobs start later than planned, for example from the 200 ms
                    // rounding or a slow wake-up.
                    var deviation = signalTime - nextOccurrence;
                    _logger.LogInfo($"{op}  starting scheduled event:{Environment.NewLine}"
                                    + $" --> signalTime: {signalTime:O} (deviation: {deviation.TotalMilliseconds}ms){Environment.NewLine}"
                                    + $" --> scheduledTasksToRun ({scheduledTasksToRun.Length}): {string.Join(", ", scheduledTasksToRun.Select(t => t.Name ?? ""))}");

                    // run all tasks - NOT in parallel, but sequentially

                    foreach (var job in scheduledTasksToRun)
                    {
                        // Checked before each job, so a stop in the middle of a batch skips the
                        // rest of it.
                        if (_ct.IsCancellationRequested)
                        {
                            _logger.LogDebug($"{op} CancellationRequested");
                            break;
                        }
                        _logger.LogDebug($"{op} starting job Name={job.Name}...");
                        try
                        {
                            // Jobs of any other run type are left alone; type none is already
                            // skipped during planning.
                            if (job.RunType == CytaviaSchedulerRunType.funcSync)
                            {
                                var r = job.Run(_ct);
                                if (r.Failure)
                                    _logger.LogError(r.Error);
                            }
                            else if (job.RunType == CytaviaSchedulerRunType.funcAsync)
                            {
                                // Awaited, so the next job starts only after this one has
                                // finished.
                                var r = await job.RunAsync(_ct);
                                if (r.Failure)
                                    _logger.LogError(r.Error);
                            }
                        }
                        catch (Exception exc)
                        {
                            // A throwing job is logged and the batch goes on with the next job.
                            _logger.LogException($"{op} job Name={job.Name} failed with exception", exc);
                        }
                    }
                    // Measured on the injected clock from the signal time, so it covers the whole
                    // batch.
                    var elapsed = _dateTimeOffset.UtcNow - signalTime;
                    if (elapsed >= s_durationWarningThreshold)
                        _logger.LogWarning($"{op} execution finished after {elapsed}");
                    else
                        _logger.LogDebug($"{op} execution finished after {elapsed}");
                }
            }
        }
        finally
        {
            // Runs on a break, on a return and on an exception from planning alike, so IsRunning
            // never stays true after the loop ends.
            IsRunning = false;

            RunStoped = DateTimeOffsetPrecise.UtcNow;
        }
        return Result.Ok();
    }
    /// <summary>
    /// Installs a new source, then, outside the lock, wakes a pending delay in RunAsync by
    /// cancelling the previous token, so the loop keeps running with the changed job list even
    /// when it resumes on this thread.
    /// </summary>
    private void ResetScheduler()
    {
        CancellationTokenSource previousTokenSource;
        _lock.EnterWriteLock();
        try
        {
            previousTokenSource = _internalTokenSource;
            // The new source is linked with the external token again when one is set.
            RegisterLocalCancellationToken();
        }
        finally
        {
            _lock.ExitWriteLock();
        }
        previousTokenSource.Cancel();
    }
    private void LogAddJob(ICytaviaSchedulerJob scheduledJob)
    {
        _logger.LogInfo($"{nameof(CytaviaScheduler)}.{nameof(AddJob)}: name={scheduledJob.Name}{Environment.NewLine}"
                        + $" --> repeat_after={scheduledJob.RepeatAfter}, cron={scheduledJob.CronExpression}{Environment.NewLine}"
                        + $" --> not_before={scheduledJob.NotBefore} not_after={scheduledJob.NotAfter}{Environment.NewLine}"
                        + $" --> max_count={scheduledJob.MaxRunCount}");
    }
    /// <summary>
    /// Replaces the internal source and rebuilds _ct. RunAsync and ResetScheduler call it under the
    /// write lock; the constructor calls it before any other thread can see the instance.
    /// </summary>
    private void RegisterLocalCancellationToken()
    {
        _internalTokenSource = new CancellationTokenSource();
        _ct = _externalCancellationToken != default
            ? CancellationTokenSource
                .CreateLinkedTokenSource(_externalCancellationToken, _internalTokenSource.Token).Token
            : _internalTokenSource.Token;
    }
    /// <summary>
    /// Example with jobs A due 10:05, then B and C both due 10:00, checked in that order: A gives
    /// 10:05 and the list [A]; B is earlier, so the list is cleared to [B] and the time becomes
    /// 10:00; C is equal and is appended, giving [B,C]. An empty list returns MaxValue with no
    /// names.
    /// </summary>
    private NextTimeTorun FindNextTimeToRunWithScheduledJobs(DateTimeOffset now)
    {
        DateTimeOffset nextOccurrence = DateTimeOffset.MaxValue;
        List<string> jobsToRun = new List<string>();
        _lock.EnterReadLock();
        try
        {
            foreach (var c in _scheduledJobs)
            {
                if (c.RunType == CytaviaSchedulerRunType.none)
                    continue;
                var n = c.NextRunTs(now);
                // A default time means the job has no further run, so it takes no part in the
                // plan.
                if (n == default)
                    continue;
                if (n < nextOccurrence)
                {
                    jobsToRun.Clear();
                    jobsToRun.Add(c.Name);
                    nextOccurrence = n;
                }
                else if (n == nextOccurrence)
                    jobsToRun.Add(c.Name);
            }
        }
        finally
        {
            _lock.ExitReadLock();
        }
        return new NextTimeTorun(nextOccurrence, jobsToRun);
    }

    /// <summary>
    /// Runs only once thanks to _disposed. It clears the jobs, stops a running loop and then
    /// disposes the token source and the lock.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                _lock.EnterWriteLock();
                try
                {
                    _scheduledJobs.Clear();
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
                // Cancels the current token so a loop still waiting or running ends.
                if (IsRunning)
                    Stop();
                _internalTokenSource.GuardedDispose();
                _lock.GuardedDispose();
            }

            _disposed = true;
        }
    }
    public void Dispose()
    {
        // Ne mijenjajte ovaj kôd. Smjestite kôd za čišćenje u metodu "Dispose(bool disposing)"
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
