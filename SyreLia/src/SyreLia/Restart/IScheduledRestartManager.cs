/*
 * Exposes the same restart period, UTC bounds and intervals as IRestartServiceManager, with its
 * own stop method, StopScheduledRestartManager.
 */
#nullable enable
using System;
using Pelneto.Core.Types;

namespace SyreLia.Restart
{
    public interface IScheduledRestartManager
    {
        ITimePeriod RestartOffTimePeriod { get; }
        DateTimeOffset RestartPeriodStartUtc { get; }
        DateTimeOffset RestartPeriodEndUtc { get; }
        TimeSpan RestartCheckInterval { get; }
        TimeSpan RestartInactivityMinInterval { get; }

        void StopScheduledRestartManager();
    }
}
