/*
 * Counts calls for one message and sums the elapsed time of each call passed to AddCall.
 */
using System;

namespace SyreLia.IpcClients
{
    public class StatsData : IStatsData
    {
        public string Message { get; set; }
        public int Called { get; set; }
        public TimeSpan TotalElapsed { get; set; }

        public StatsData(string message)
        {
            Message = message;
            Called = 0;
        }

        /// <summary>
        /// The first call assigns TotalElapsed instead of adding to it, so a value set before that
        /// call is dropped.
        /// </summary>
        public void AddCall(TimeSpan elapsed)
        {
            if (Called < 1)
            {
                TotalElapsed = elapsed;
            }
            else
            {
                TotalElapsed += elapsed;
            }

            Called++;
        }
    }

}
