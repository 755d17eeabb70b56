using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelneto.Scheduler;

public static class TaskHelper
{
    public static readonly TimeSpan InfiniteTimeSpan = Timeout.InfiniteTimeSpan;

    // Task.Delay takes at most int.MaxValue ms; longer waits go in pieces.
    private static readonly TimeSpan s_maxPiece = TimeSpan.FromDays(1);

    /// <summary>
    /// Waits until the clock has moved on by delay (InfiniteTimeSpan: until ct is cancelled; zero or
    /// less: not at all). Cancelling ct ends the task as cancelled.
    /// </summary>
    public static async Task LongDelay(IDateTimeOffset dateTimeOffset, TimeSpan delay, CancellationToken ct)
    {
        if (delay == InfiniteTimeSpan)
        {
            await Task.Delay(Timeout.Infinite, ct).ConfigureAwait(false);
            return;
        }
        var end = dateTimeOffset.UtcNow + delay;
        while (true)
        {
            var left = end - dateTimeOffset.UtcNow;
            if (left <= TimeSpan.Zero)
                return;
            await Task.Delay(left < s_maxPiece ? left : s_maxPiece, ct).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Rounds a time span up to a whole number of steps (towards zero when negative).
    /// </summary>
    public static TimeSpan RoundUp(this TimeSpan value, TimeSpan step)
    {
        return TimeSpan.FromTicks((value.Ticks + step.Ticks - 1) / step.Ticks * step.Ticks);
    }
}
