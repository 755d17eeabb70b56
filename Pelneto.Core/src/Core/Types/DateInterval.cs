/*
 * Builds a partition interval of one week, month or year, either from a date or from a compact ISO
 * interval string. It stores the boundary timestamps, their yyyyMMdd forms and a combined interval
 * string. Each constructor sets every property once, and the end is one day past the last day of
 * the period as the helper reports it. Contains then tests a timestamp or an ISO string against
 * these bounds.
 */
using Pelneto.Extensions;
using Pelneto.Util;
using System;

namespace Pelneto.Core.Types
{
   /// <summary>
   /// Definira interval (tjedan, mjesec ili godina) za pakete.
   /// </summary>
   public class DateInterval
   {
      public string Start { get; private set; }

      public string End { get; private set; }

      public DateTimeOffset StartPartitionTs { get; private set; }

      public DateTimeOffset EndPartitionTs { get; private set; }

      public string IsoFormat { get; private set; }

      private const string InvalidFormatMessage = "format nije yyyyMMdd--MMdd";

      public DateTimeOffsetHelper MyDateTimeOffsetHelper { get; private set; }

      /// <param name="forDate">default je da vrati isti dan</param>
      /// <param name="dateSpan">"1M", "1Y" ili "1W"</param>
      /// <param name="start">početak intervala</param>
      public DateInterval(DateTimeOffset? forDate = null, string dateSpan = "1M", DateTimeOffset? start = null, bool longFormat = false)
      {
         // dateSpan is null-checked first because its Length is read next; forDate and start may
         // be null and get defaults below.
         Preconditions.CheckNotNull(dateSpan, nameof(dateSpan));

         MyDateTimeOffsetHelper = new DateTimeOffsetHelper();
         // Contains here is a substring test on the "$"-joined list, and it is paired with the
         // two-character length check; day spans are not accepted.
         var validValues = "1M$1Y$1W"; // ne uključuje timespan "D"
         if (dateSpan.Length != 2 ||
             !validValues.Contains(dateSpan))
         {
            throw new ArgumentException("dozvoljene vrijednosti: 1W, 1M, 1Y", nameof(dateSpan));
         }

         if (forDate == null)
         {
            forDate = DateTimeOffset.UtcNow;
         }

         // Midnight of forDate drives both the default start and the end below. When start is
         // passed it is kept as is, but the end still comes from forDate's period, so the two need
         // not belong to the same period.
         var startTs = forDate.Value.SetMidnight();

         if (start == null)
         {
            // With no explicit start, the period is the one that holds forDate: for 1M any day of
            // a month gives the first of that month, and 1W and 1Y give the first day of the week
            // or year.
            switch (dateSpan)
            {
               case "1Y":
                  StartPartitionTs = MyDateTimeOffsetHelper.FirstDayOfYear(startTs);
                  break;

               case "1M":
                  StartPartitionTs = MyDateTimeOffsetHelper.FirstDayOfMonth(startTs);
                  break;

               case "1W":
                  StartPartitionTs = DateTimeOffsetHelper.FirstDayOfWeek(startTs);
                  break;
            }
         }
         else
         {
            StartPartitionTs = start.Value;
         }

         Start = DateTimeOffsetHelper.IsoDate(StartPartitionTs);

         // The end is one day after the last day returned by the helper, and Contains compares
         // inclusively against that value.
         var ts = TimeSpan.FromDays(1);
         switch (dateSpan)
         {
            case "1Y":
               EndPartitionTs = MyDateTimeOffsetHelper.LastDayOfYear(startTs) + ts; // inkrementiraj za jedan dan
               break;

            case "1M":
               EndPartitionTs = MyDateTimeOffsetHelper.LastDayOfMonth(startTs) + ts; // inkrementiraj za jedan dan
               break;

            case "1W":
               EndPartitionTs = DateTimeOffsetHelper.LastDayOfWeek(startTs) + ts; // inkrementiraj za jedan dan
               break;
         }

         End = DateTimeOffsetHelper.IsoDate(EndPartitionTs);

         IsoFormat = DateTimeOffsetHelper.FormatIsoInterval(Start, End, "--", longFormat);
      }

      /// <param name="dateSpan">"1M", "1Y" ili "1W"</param>
      public DateInterval(string isoInterval, string dateSpan = "1M", bool longFormat = false)
      {
         // Only isoInterval is null-checked; a null dateSpan matches none of the branches and ends
         // in the final ArgumentException.
         Preconditions.CheckNotNull(isoInterval, nameof(isoInterval));

         MyDateTimeOffsetHelper = new DateTimeOffsetHelper();
         if (dateSpan == "1M")
         {
            // Length only picks the accepted shapes (12, 14 or 18 characters). Only the first
            // eight characters, the yyyyMMdd start, are parsed, and the end is recomputed from
            // that start, so any end text in the string is ignored.
            switch (isoInterval.Length)
            {
               case 12:
               case 14: // yyyyMMdd--MMdd
               case 18: // yyyyMMdd--yyyyMMdd
                  var start = isoInterval.Substring(0, 8);
                  StartPartitionTs = MyDateTimeOffsetHelper.IsoStringToDateTime(start, true);
                  var ts = TimeSpan.FromDays(1);
                  EndPartitionTs = MyDateTimeOffsetHelper.LastDayOfMonth(StartPartitionTs) + ts; // inkrementiraj za jedan dan
                  Start = DateTimeOffsetHelper.IsoDate(StartPartitionTs);
                  End = DateTimeOffsetHelper.IsoDate(EndPartitionTs);
                  IsoFormat = DateTimeOffsetHelper.FormatIsoInterval(Start, End, "--", longFormat);
                  break;

               default:
                  throw new ArgumentException(InvalidFormatMessage, nameof(isoInterval));
            }
         }
         else if (dateSpan == "1Y")
         {
            if (isoInterval.Length != 18) // yyyyMMdd--yyyyMMdd
            {
               throw new ArgumentException("format nije yyyyMMdd--yyyyMMdd", nameof(isoInterval));
            }
            var start = isoInterval.Substring(0, 8);
            StartPartitionTs = MyDateTimeOffsetHelper.IsoStringToDateTime(start, true);
            // For 1Y the end is the same month and day one year after the start, not the day after
            // the year's last day, so a string that starts mid-year covers a rolling year.
            EndPartitionTs = MyDateTimeOffsetHelper.GetDateTimeOffsetForZone(StartPartitionTs.Year + 1, StartPartitionTs.Month, StartPartitionTs.Day, 0, 0, 0, null);
            Start = DateTimeOffsetHelper.IsoDate(StartPartitionTs);
            End = DateTimeOffsetHelper.IsoDate(EndPartitionTs);
            IsoFormat = DateTimeOffsetHelper.FormatIsoInterval(Start, End, "--", longFormat);
         }
         else if (dateSpan == "1W")
         {
            switch (isoInterval.Length)
            {
               case 12:
               case 14: // yyyyMMdd--MMdd
               case 18: // yyyyMMdd--yyyyMMdd
                  var start = isoInterval.Substring(0, 8);
                  StartPartitionTs = MyDateTimeOffsetHelper.IsoStringToDateTime(start, true);
                  // AddDays(1) plays the same role here as adding the one-day TimeSpan in the
                  // other branches.
                  EndPartitionTs = DateTimeOffsetHelper.LastDayOfWeek(StartPartitionTs).AddDays(1); // inkrementiraj za jedan dan
                  Start = DateTimeOffsetHelper.IsoDate(StartPartitionTs);
                  End = DateTimeOffsetHelper.IsoDate(EndPartitionTs);
                  IsoFormat = DateTimeOffsetHelper.FormatIsoInterval(Start, End, "--", longFormat);
                  break;

               default:
                  throw new ArgumentException("format nije yyyyMMdd--yyyyMMdd", nameof(isoInterval));
            }
         }
         else
         {
            throw new ArgumentException("dozvoljene vrijednosti: 1W, 1M, 1Y", nameof(dateSpan));
         }
      }

      public bool Contains(DateTimeOffset d)
      {
         // Both bounds are inclusive.
         return StartPartitionTs <= d && d <= EndPartitionTs;
      }

      public bool Contains(string ts)
      {
         // The string goes through the same ISO parser, with the same flag, as the constructors'
         // start date.
         return Contains(MyDateTimeOffsetHelper.IsoStringToDateTime(ts, true));
      }
   }
}
