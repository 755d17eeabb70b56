/*
 * A per-operation time statistic that also sums byte sizes. Each AddCallWithSize adds its elapsed
 * time and size to the running totals and increments Count, while a first call (Count below 1)
 * overwrites the totals instead.
 */
using System;

using Pelneto.Core;

namespace CytaviaPrint.Stats
{
   public class StatsData : TimeOperationStat, IStatsData
   {
      public long TotalSize { get; set; }

      public void AddCallWithSize(TimeSpan elapsed, long size)
      {
         if(Count < 1)
         {
            TotalElapsed = elapsed;
            TotalSize = size;
         }
         else
         {
            TotalElapsed += elapsed;
            TotalSize += size;
         }

         Count += 1;
      }

      public StatsData(string operation) : base(operation)
      {
      }
   }
}
