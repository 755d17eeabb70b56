/*
 * Exposes a restart off-time period, its UTC start and end, and the check and inactivity intervals
 * for restart service management, plus a stop call. Its members mirror IScheduledRestartManager
 * except for the name of the stop method.
 */
#nullable enable

using System;
using Pelneto.Core;
using Pelneto.Core.Types;
using Power = Easy.MessageHub;

namespace SyreLia.Restart
{
    public interface IRestartServiceManager
    {
        ITimePeriod RestartOffTimePeriod { get; }
        DateTimeOffset RestartPeriodStartUtc { get; }
        DateTimeOffset RestartPeriodEndUtc { get; }
        TimeSpan RestartCheckInterval { get; }
        TimeSpan RestartInactivityMinInterval { get; }

        void StopRestartServiceManager();
    }
}
