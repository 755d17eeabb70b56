using System;
using System.Globalization;

namespace Pelneto.Extensions
{
    /// <summary>
    /// Izdvojeno u posebnu klasu i paket zbog centralne primjenjivosti.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static string FormatDate(this DateTime d)
        {
            return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
        public static string FormatTime(this DateTime d)
        {
            // 24-hour clock with hyphens instead of colons, for example 14:05:09 gives 14-05-09.
            return d.ToString("HH-mm-ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Koristi se za rision kako dohvatiti veći datum između dva datuma
        /// </summary>
        public static DateTime Greater(this DateTime d1, DateTime d2)
        {
            // The comparison uses ticks only and ignores Kind. On equal values d2 is returned.
            return d1 > d2 ? d1 : d2;
        }
        /// <summary>
        /// Koristi se za rision kako dohvatiti veći datum između četiri datuma
        /// </summary>
        public static DateTime Greater(this DateTime d1, DateTime d2, DateTime d3, DateTime d4)
        {
            return Greater(Greater(Greater(d1, d2), d3), d4);
        }

        /// <summary>
        /// Bson format ne zadržava timezone info. Za testove tako valja računati da svi sudjelujući imaju isti offset od 0.
        /// </summary>
        public static bool DateTimeOffsetBsonEqual(this DateTime d1, DateTime d2)
        {
            // Kind and ticks below one millisecond are ignored, so 12:00:00.0001 and 12:00:00.0009
            // compare as equal.
            return d1.Year == d2.Year 
                && d1.Month == d2.Month 
                && d1.Day == d2.Day 
                && d1.Hour == d2.Hour 
                && d1.Minute == d2.Minute 
                && d1.Second == d2.Second 
                && d1.Millisecond == d2.Millisecond
                ;
        }

        public static DateTime SetMidnight(this DateTime dt)
        {
            // The time of day is removed and Kind is kept. For example 13:45 becomes 00:00 of the
            // same day.
            return dt = dt - dt.TimeOfDay;
        }
    }
}
