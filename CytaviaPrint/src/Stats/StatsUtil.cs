/*
 * Builds a fresh statistics map with one StatsData per ReportTypeEnum value except Unknown, each
 * named after its enum value, for recording per-report-type timing and size.
 */
using System;
using System.Collections.Generic;

using CytaviaPrint.Print;

namespace CytaviaPrint.Stats
{
   public static class StatsUtil
   {
      public static Dictionary<ReportTypeEnum, IStatsData> CreateReportStats()
      {
         var stats = new Dictionary<ReportTypeEnum, IStatsData>();
         var enums = Enum.GetValues(typeof(ReportTypeEnum));
         
         foreach(ReportTypeEnum enm in enums)
         {
            if(enm == ReportTypeEnum.Unknown)
            {
               continue;
            }
            
            stats.Add(enm, new StatsData(enm.ToString()));
         }
         return stats;
      }
   }
}
