using System;

namespace Pelneto.Core
{
    /// <summary>
    /// Manje operacije koje se izvršuavju u programu
    /// mjere se koliko je trebalo vremena za izvršavanje operacije
    /// npr. Rest remote zahtjev, rabbitMq zahtjev itd.
    /// </summary>
    public interface ITimeOperationStat
    {
        string Operation { get; }

        /// <summary>
        /// ErrorsCount counts failures separately from Count, which grows per AddCall.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Ukupno vrijeme za neku operaciju
        /// </summary>
        TimeSpan TotalElapsed { get; }
        
        int ErrorsCount { get; }

        /// <summary>
        /// Adds one call and its time to the totals.
        /// </summary>
        void AddCall(TimeSpan elapsed);

        void AddError();
    }
}
