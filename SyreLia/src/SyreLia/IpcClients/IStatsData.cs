/*
 * Accumulates call statistics: a message, a call count and total elapsed time, fed by AddCall.
 */
#nullable enable

using System;

namespace SyreLia.IpcClients
{
    public interface IStatsData
    {
        string Message { get; }
        int Called { get; }
        TimeSpan TotalElapsed { get; }

        void AddCall(TimeSpan elapsed);
    }
}
