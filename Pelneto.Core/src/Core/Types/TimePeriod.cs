using System;
using System.Globalization;

namespace Pelneto.Core.Types
{
   /// <summary>
   /// Period koji je odvojen od točno određenog dana, odnosno čisto na bazi vremena
   /// u vremenskoj zoni u kojoj je null.
   /// </summary>
   public class TimePeriod : ITimePeriod
   {
      /// <summary>
      /// Početak perioda, koristi se samo vrijeme
      /// </summary>
      public DateTimeOffset Start { get; private set; }

      /// <summary>
      /// Kraj perioda, koristi se samo vrijeme
      /// </summary>
      public DateTimeOffset End { get; private set; }

      /// <summary>
      /// Da li je {t} dateTimeOffset u navedenom intervalu?
      /// Ne uzma u obzir datum nego samo vrijeme
      /// </summary>
      public bool Contains(DateTimeOffset t)
      {
         return Compare(t) == 0;
      }

      /// <summary>
      /// Da li je {t} dateTime u navedenom intervalu?
      /// Ne uzma u obzir datum nego samo vrijeme
      /// </summary>
      public bool Contains(DateTime t)
      {
         return Compare(t) == 0;
      }

      /// <summary>
      /// -1 ako je time manji od Start,
      ///  0 ako je time u intervalu [Start..End]
      ///  1 ako je time veći od End,
      /// </summary>
      public int Compare(DateTimeOffset t)
      {
         if (t.Hour < Start.Hour)
         {
            return -1;
         }

         if (t.Hour > End.Hour)
         {
            return 1;
         }

         if (t.Hour == Start.Hour)
         {
            if (t.Minute < Start.Minute)
            {
               return -1;
            }

            if (t.Hour == End.Hour)
            {
               if (t.Minute > End.Minute)
               {
                  return 1;
               }
            }

            if (t.Minute == Start.Minute)
            {
               if (t.Second < Start.Second)
               {
                  return -1;
               }
            }

            return 0;
         }

         if (t.Hour == End.Hour)
         {
            if (t.Minute > End.Minute)
            {
               return 1;
            }

            if (t.Minute == End.Minute)
            {
               if (t.Second > End.Second)
               {
                  return 1;
               }
            }

            return 0;
         }

         return 0;
      }

      /// <summary>
      /// -1 ako je time manji od Start,
      ///  0 ako je time u intervalu [Start..End]
      ///  1 ako je time veći od End,
      /// </summary>
      public int Compare(DateTime t)
      {
         // The DateTime kind decides which offset is used, but only the clock fields of t are
         // compared.
         var dto = new DateTimeOffset(t);
         return Compare(dto);
      }

      /// <summary>
      /// Expects "start/end", e.g. "08:00/16:30". Fails when end &lt; start, so a window across
      /// midnight cannot be parsed. Values already set are kept on failure.
      /// </summary>
      public bool TryParse(string period)
      {
         if (string.IsNullOrWhiteSpace(period))
         {
            return false;
         }

         var periodParts = period.Split('/');
         if (periodParts.Length != 2)
         {
            return false;
         }

         // The time is parsed with the current culture, and a time-only value gets today's date,
         // which Compare ignores.
         DateTimeOffset? start = ParseDateTime(periodParts[0]);
         if (!start.HasValue)
         {
            return false;
         }

         DateTimeOffset? end = ParseDateTime(periodParts[1]);
         if (!end.HasValue)
         {
            return false;
         }

         if (end < start)
         {
            return false;
         }

         Start = start.Value;
         End = end.Value;
         return true;
      }

      /// <summary>
      ///  ' hh:mm'
      /// </summary>
      private static DateTimeOffset? ParseDateTime(string dateTime)
      {
         if (string.IsNullOrWhiteSpace(dateTime) == false)
         {
            if (DateTimeOffset.TryParse(dateTime, out var t))
            {
               // only time part is used
               return t;
            }
         }

         return null;
      }

      /// <summary>
      /// The default format drops the date, which Compare ignores anyway.
      /// </summary>
      public string ToString(string format = "HH:mm:ss")
      {
         return Start.ToString(format, CultureInfo.InvariantCulture) + "/" + End.ToString(format, CultureInfo.InvariantCulture);
      }
   }
}
