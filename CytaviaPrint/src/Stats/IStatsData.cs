/*
 * Declares running totals for one operation: calls, errors, elapsed time and size.
 */
using System;

namespace CytaviaPrint.Stats
{
   public interface IStatsData
   {
      string Operation { get; }
      int Count { get; }
      int ErrorsCount { get; }
      TimeSpan TotalElapsed { get; }
      long TotalSize { get; }

      void AddCallWithSize(TimeSpan elapsed, long size);
      void AddError();
   }
}
