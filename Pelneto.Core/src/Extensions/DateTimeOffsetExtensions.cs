/*
 * Extension methods that compare, pick and normalise DateTimeOffset values, plus thin wrappers
 * that format them through DateTimeOffsetHelper. The Greater overloads chain the two-argument
 * form, so larger counts reduce pairwise from left to right. The other methods are independent and
 * share no state.
 */
using System;

namespace Pelneto.Extensions
{
    public static class DateTimeOffsetExtensions
    {
        /// <summary>
        /// Greater()
        /// </summary>
        /// <remarks>
        /// vraca dt koji je vece vrijeme
        /// https://stackoverflow.com/a/3549593
        /// </remarks>
        /// <param name="d1">1st DateTimeOffset</param>
        /// <param name="d2">2nd DateTimeOffset</param>
        /// <returns>Greater Value</returns>
        public static DateTimeOffset Greater(this DateTimeOffset d1, DateTimeOffset d2)
        {
            // DateTimeOffset comparison uses the UTC instant, so 10:00+02:00 against 09:00+00:00
            // compares 08:00 with 09:00 UTC and returns the second value; on equal instants d2 is
            // returned.
            return d1 > d2 ? d1 : d2;
        }

        /// <summary>
        /// Greater() 3 Values
        /// </summary>
        /// <returns>Greater Value</returns>
        public static DateTimeOffset Greater(this DateTimeOffset d1, DateTimeOffset d2, DateTimeOffset d3)
        {
            // Folds left: the larger of d1 and d2 is then compared with d3.
            return (d1.Greater(d2)).Greater(d3);
        }

        /// <summary>
        /// Greater() 4 Values
        /// </summary>
        /// <returns>Greater Value</returns>
        public static DateTimeOffset Greater(this DateTimeOffset d1, DateTimeOffset d2, DateTimeOffset d3, DateTimeOffset d4)
        {
            return ((d1.Greater(d2)).Greater(d3)).Greater(d4);
        }

        /// <summary>
        /// https://stackoverflow.com/a/5216859
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static bool DateTimeOffsetBsonEqual(this DateTimeOffset d1, DateTimeOffset d2)
        {
            // Compares the clock fields as seen in each value's own offset, down to milliseconds,
            // so sub-millisecond ticks and the offset itself are ignored; the same instant written
            // with different offsets compares unequal.
            return d1.Year == d2.Year
                && d1.Month == d2.Month
                && d1.Day == d2.Day
                && d1.Hour == d2.Hour
                && d1.Minute == d2.Minute
                && d1.Second == d2.Second
                && d1.Millisecond == d2.Millisecond;
        }

        /// <summary>
        /// Set to midnight (00:00:00) of Local Date
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static DateTimeOffset SetMidnight(this DateTimeOffset dt)
        {
           // Subtracting the time of day keeps the offset and date, e.g. 14:30+02:00 becomes
           // 00:00+02:00 on the same day.
           return dt = dt - dt.TimeOfDay;
        }

        /// <summary>
        /// Extension form of DateTimeOffsetHelper.HumanIsoDateTime
        /// </summary>
        public static string HumanIsoDateTime(this DateTimeOffset actualDate, string zone = "", bool extended = false)
        {
            // Passes the arguments through unchanged, including the empty default zone.
            return Pelneto.Util.DateTimeOffsetHelper.HumanIsoDateTime(actualDate, zone, extended);
        }

        /// <summary>
        /// Extension form of DateTimeOffsetHelper.IsoDateTime
        /// </summary>
        public static string IsoDateTime(this DateTimeOffset actualDateTime)
        {
            return Pelneto.Util.DateTimeOffsetHelper.IsoDateTime(actualDateTime);
        }
    }
}
