using System;
using System.Diagnostics;

namespace Pelneto.Scheduler;

/// <summary>
/// The clock CytaviaScheduler reads (a test can give its own).
/// </summary>
public interface IDateTimeOffset
{
    DateTimeOffset UtcNow { get; }
}

/// <summary>
/// The system clock.
/// </summary>
public class SystemDateTimeOffset : IDateTimeOffset
{
    public DateTimeOffset UtcNow => DateTimeOffset.UtcNow;
}

/// <summary>
/// UTC time with Stopwatch resolution: the system time at first use plus the elapsed time.
/// </summary>
public static class DateTimeOffsetPrecise
{
    private static readonly DateTimeOffset s_start = DateTimeOffset.UtcNow;
    private static readonly Stopwatch s_elapsed = Stopwatch.StartNew();

    public static DateTimeOffset UtcNow => s_start + s_elapsed.Elapsed;
}
