using System;
using System.Globalization;
using System.Text.RegularExpressions;

using Pelneto.Core;
using Pelneto.Extensions;

namespace Pelneto.Util
{
	/// <summary>
	/// Provides utility methods for converting between date and time formats.
	/// </summary>
	public static class DateTimeHelper
	{
		// OneSecond: 10000000 ticks per sec
		private static readonly TimeSpan s_oneSecond = TimeSpan.FromSeconds(1);

		/// <summary>
		/// Floors the specified date time offset to seconds.
		/// </summary>
		/// <param name="dateTimeOffset">The date time offset.</param>
		/// <returns>System.DateTimeOffset.</returns>
		public static DateTimeOffset FloorToSeconds(
			DateTimeOffset dateTimeOffset)
		{
			// Floors the ticks to seconds removing extra milliseconds and ticks
			return dateTimeOffset.AddTicks(-GetExtraTicks(dateTimeOffset.Ticks));
		}

		/// <summary>
		/// Determines whether the specified date time offset is round.
		/// Round means with zero milliseconds and ticks.
		/// </summary>
		/// <param name="dateTimeOffset">The date time offset.</param>
		/// <returns><c>true</c> if the specified date time offset is round; otherwise, <c>false</c>.</returns>
		public static bool IsRound(DateTimeOffset dateTimeOffset)
		{
			// A value is round only when no ticks remain below a whole second, so 12:00:00.0000001
			// is not round.
			return GetExtraTicks(dateTimeOffset.Ticks) == 0L;
		}

		/// <summary>
		/// Gets extra ticks below one second.
		/// </summary>
		/// <param name="ticks">The ticks.</param>
		/// <returns>System.Int64.</returns>
		private static long GetExtraTicks(long ticks)
		{
			// One second is 10,000,000 ticks, so 12:00:01.5 leaves 5,000,000 extra ticks; a
			// positive tick count never gives a negative remainder here.
			return ticks % s_oneSecond.Ticks;
		}

		private const string ISODateFormat = "yyyyMMdd";

		/// <summary>
		/// Returns the specified date as a string in the format specified
		/// (or "yyyyMMdd" if no format string provided)
		/// </summary>
		/// <param name="format"></param>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>system.DateTime.Now as a string in ISO format (i.e. 20190315)</returns>
		public static string IsoDateNow(string format = ISODateFormat)
		{
			return IsoDate(DateTime.Now, format);
		}

		/// <summary>
		/// Returns the specified date as a string in the format specified
		/// (or "yyyyMMdd" if no format string provided)
		/// </summary>
		/// <param name="format"></param>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>DateTime.UtcNow as a string in ISO format (i.e. 20190315)</returns>
		public static string IsoDateUtcNow(string format = ISODateFormat)
		{
			return IsoDate(DateTime.UtcNow, format);
		}

		private const string ISODateTimeFormatWoDelimiters = "yyyyMMddHHmmss";

		/// <summary>
		/// Returns the specified date as a string in the format "yyyyMMddHHmmss"
		/// </summary>
		/// <param name="format"></param>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>system.DateTime.Now as a string in ISO format (i.e. 20190315092225)</returns>
		public static string IsoDateTimeNow(string format = ISODateTimeFormatWoDelimiters)
		{
			return IsoDateTime(DateTime.Now, format);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyyMMddHHmmss"
		/// </summary>
		/// <param name="format"></param>
		/// <returns>system.DateTime.UtcNow as a string in ISO format (i.e. 20190315092225)</returns>
		public static string IsoDateTimeUtcNow(string format = ISODateTimeFormatWoDelimiters)
		{
			return IsoDateTime(DateTime.UtcNow, format);
		}

		private const string ISODateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

		/// <summary>
		/// Returns the specified date as a string in the format "yyyy-MM-ddTHH:mm:ss"
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// </summary>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>system.DateTime.Now as a string in ISO format (i.e. 2019-03-15T09:22:25)</returns>
		public static string PyIsoDateTimeNow()
		{
			return DateTime.Now.ToString(ISODateTimeFormat, CultureInfo.InvariantCulture);
		}

		private const string ISODateTimeFormatWithTz = ISODateTimeFormat + "Z";

		/// <summary>
		/// Returns the specified date as a string in the format "yyyy-MM-ddTHH:mm:ssZ" taking zone into account
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// </summary>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>system.DateTime.UtcNow as a string in ISO format (i.e. 2019-03-19T07:23:08Z)</returns>
		public static string IsoDateTimeNowWithTz()
		{
			return DateTime.UtcNow.ToString(ISODateTimeFormatWithTz, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyy-MM-ddTHH:mm:ss"
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// </summary>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>system.DateTime.UtcNow as a string in ISO format (i.e. 2019-03-15T09:22:25)</returns>
		public static string IsoDateTimeNow()
		{
			return DateTime.UtcNow.ToString(ISODateTimeFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyy-MM-ddTHH:mm:ss"
		/// (or @"yyyy-MM-ddTHH:mm:ssZ" if a UTC equivalent, with Z for zone,
		/// is specified with UTC value - set to null if you wish to return local representation
		/// </summary>
		/// <param name="zone">zone indication - "Z" for UTC, "" for local time</param>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>system.DateTime.UtcNow as a string in ISO format (i.e. 2019-03-15T09:22:27Z)</returns>
		public static string PyIsoDateTimeUtcNow(string zone = ZuluZone)
		{
			return DateTime.UtcNow.ToString(ISODateTimeFormat, CultureInfo.InvariantCulture) + zone;

		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyy-MM-ddTHH:mm:ss"
		/// (or @"yyyy-MM-ddTHH:mm:ssZ" if a UTC equivalent, with Z for zone,
		/// is specified with UTC value - set to null if you wish to return local representation
		/// </summary>
		/// <param name="actualDateTime">actual date and time to format</param>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>system.DateTime.UtcNow as a string in ISO format (i.e. 2019-03-15T09:22:27Z)</returns>
		public static string PyIsoDateTime(DateTime actualDateTime)
		{
			return actualDateTime.ToString(ISODateTimeFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyyMMdd"
		/// </summary>
		/// <param name="actualDate"></param>
		/// <param name="format"></param>
		/// <returns></returns>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>system.DateTime.UtcNow as a string in ISO format (i.e. 20190315)</returns>
		public static string IsoDate(DateTime actualDate, string format = ISODateFormat)
		{
			return actualDate.ToString(format, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyyMMddHHmmss"
		/// </summary>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <param name="actualDateTime"></param>
		/// <param name="format"></param>
		/// <returns>system.DateTime.UtcNow as a string in ISO format (i.e. 20190315092224)</returns>
		public static string IsoDateTime(this DateTime actualDateTime, string format = ISODateTimeFormatWoDelimiters)
		{
			return actualDateTime.ToString(format, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyy-MM-ddTHH:mm:ssZ"
		/// if a UTC equivalent - with Z - is specified
		/// set to null if you wish to return local representation
		/// </summary>
		/// <param name="actualDateTime">date and time to be converted - a properly specified DateTimeOffset if Kind is 'Unspecified'</param>
		/// <param name="format"></param>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>system.DateTime.Now as a string in ISO format (i.e. 2019-03-15T09:22:27Z)</returns>
		public static string IsoDateTimeWithTz(DateTime actualDateTime, string format = ISODateTimeFormatWithTz)
		{
			return actualDateTime.ToString(format, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Compares years of date time in iso format (yyyy... format - trailing characters are ignored)
		/// </summary>
		/// <param name="early">early date time</param>
		/// <param name="late">late date time</param>
		/// <returns>see string.Compare</returns>
		public static int CompareYearIsoFormat(string early, string late)
		{
			Preconditions.CheckNotNull(early, nameof(early));
			Preconditions.CheckNotNull(late, nameof(late));
			// Ordinal comparison of the fixed-width digits sorts like the dates they stand for; a
			// string shorter than 4 characters throws from Substring.
			return string.Compare(early.Substring(0, 4), late.Substring(0, 4), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Compares years and month of date time in iso format (yyyyMM... format - trailing characters are ignored)
		/// </summary>
		/// <param name="early">early date time</param>
		/// <param name="late">late date time</param>
		/// <returns>see string.Compare</returns>
		public static int CompareYearMonthIsoFormat(string early, string late)
		{
			Preconditions.CheckNotNull(early, nameof(early));
			Preconditions.CheckNotNull(late, nameof(late));
			// Both strings need at least 6 characters (yyyyMM); shorter input throws from
			// Substring.
			return string.Compare(early.Substring(0, 6), late.Substring(0, 6), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Compares dates of date time in iso format (yyyyMMdd... format - trailing characters are ignored)
		/// </summary>
		/// <param name="early">early date time</param>
		/// <param name="late">late date time</param>
		/// <returns>see string.Compare</returns>
		public static int CompareDateIsoFormat(string early, string late)
		{
			Preconditions.CheckNotNull(early, nameof(early));
			Preconditions.CheckNotNull(late, nameof(late));
			// Both strings need at least 8 characters (yyyyMMdd); shorter input throws from
			// Substring.
			return string.Compare(early.Substring(0, 8), late.Substring(0, 8), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Compares dates of date time in iso format (yyyyMMddHHmmss... format - trailing characters are ignored)
		/// </summary>
		/// <param name="early">early date time</param>
		/// <param name="late">late date time</param>
		/// <returns>see string.Compare</returns>
		public static int CompareDateTimeIsoFormat(string early, string late)
		{
			Preconditions.CheckNotNull(early, nameof(early));
			Preconditions.CheckNotNull(late, nameof(late));
			// Both strings need at least 14 characters (yyyyMMddHHmmss), so a date-only string
			// throws here.
			return string.Compare(early.Substring(0, 14), late.Substring(0, 14), StringComparison.OrdinalIgnoreCase);
		}
		// International format - first Monday of a year is first week of the year

		/// <summary>
		/// Determines the date of a first monday in a year - depending on the date of first day of a year
		/// </summary>
		/// <param name="nYear"></param>
		/// <returns></returns>
		public static DateTime IsoFirstMonday(int nYear)
		{
			// The week rule is settled by the weekday of 1 January alone, so the time of day is
			// left at midnight.
			var rDate = new DateTime(nYear, 1, 1); //Start with New Year's day
			int nStep = 1;

			// Monday to Thursday step back into December, so the Monday on or before 1 January
			// starts week one; Friday, Saturday and Sunday step forward to the next Monday. Sunday
			// is excluded here because it has the lowest DayOfWeek value.
			if (rDate.DayOfWeek <= DayOfWeek.Thursday && rDate.DayOfWeek != DayOfWeek.Sunday)
			{
				nStep = -1;
			}

			//first monday is the date
			while (rDate.DayOfWeek != DayOfWeek.Monday)
			{
				// At most six steps either way, so the loop always ends within one week.
				rDate = rDate.AddDays(nStep);
			}

			return rDate;
		}

		/// <summary>
		/// Special comparison of Croatian formats dd.MM.yyyy.
		/// </summary>
		/// <param name="prije">prije</param>
		/// <param name="poslije">poslije</param>
		/// <returns>-1, 0, 1 (less, equal, greater)</returns>
		public static int CompareDateHrFormat(string prije, string poslije)
		{
			Preconditions.CheckNotNull(prije, nameof(prije));
			Preconditions.CheckNotNull(poslije, nameof(poslije));

			// An unparsable string becomes DateTime.MinValue and so sorts before every valid date
			// instead of failing.
			var prijeDt = HrStringToDateTime(prije);
			var poslijeDt = HrStringToDateTime(poslije);

			int rslt = 0;
			if (prijeDt < poslijeDt)
			{
				rslt = -1;
			}
			else if (prijeDt > poslijeDt)
			{
				rslt = 1;
			}

			return rslt;
		}

		/// <summary>
		/// Converts hr date time (dd.MM.yyyy) string to DateTime - DateTime.MinValue if failed
		/// </summary>
		/// <param name="date">dd.MM.yyyy string</param>
		/// <returns>DateTime based on dd.MM.yyyy string or DateTime.MinValue if date could not be converted</returns>
		public static DateTime HrStringToDateTime(string date)
		{
			Preconditions.CheckNotNull(date, nameof(date));

			DateTime rDateTime = DateTime.MinValue;
			var separator = new char[] { '.' };
			// "15.03.2019." splits into four parts because of the trailing dot, so it is rejected
			// and MinValue is returned.
			string[] datumi = date.Split(separator);
			int nDay;
			int nMonth;
			int nYear;
			if (datumi.Length == 3
				&& int.TryParse(datumi[2], out nYear)
				&& int.TryParse(datumi[1], out nMonth)
				&& int.TryParse(datumi[0], out nDay))
			{
				// The numbers are parsed but not range checked, so "31.02.2019" or month 13 lands
				// in the catch and stays MinValue.
				try
				{
					rDateTime = new DateTime(nYear, nMonth, nDay);
				}
				catch (ArgumentOutOfRangeException)
				{
					rDateTime = DateTime.MinValue;
				}
			}
			return rDateTime;
		}

		/// <summary>
		/// Converts date time (yyyy-MM-dd) string to DateTime (DateTime.MinValue if failed)
		/// - date string is considered valid even if time is not present
		/// <remarks>Since time is not indicated - no DateTimeOffset is returned</remarks>
		/// </summary>
		/// <param name="date">date to convert - assumed in iso format</param>
		/// <param name="ignoreTime">if true time will not be considered for parsing </param>
		/// <returns>converted DateTime or DateTime.MinValue if failed to convert date</returns>
		public static DateTime IsoStringToDateTime(string date, bool ignoreTime = true)
		{
			var rDateTime = DateTime.MinValue;
			// Dashes, the T or space separator, colons, fractions and the offset are all optional,
			// so both 20190315 and 2019-03-15T09:22:25 match; the fraction and offset are captured
			// but never used.
			var regex = new Regex(@"(\d{4})-?(\d{2})-?(\d{2})[ T]?((\d{2}):?(\d{2}):?(\d{2})(\.\d+)?([ ]?([-+]\d+))?)?",
										  RegexOptions.Compiled
										  | RegexOptions.IgnoreCase
										  | RegexOptions.CultureInvariant);
			// Match is not anchored, so a valid date anywhere inside longer text is accepted.
			var match = regex.Match(date);
			if (!match.Success) { return rDateTime; }

			var yearStr = match.Groups[1].Value;
			var monthStr = match.Groups[2].Value;
			// Parse failures can hardly occur because the groups hold only digits; the checks keep
			// the MinValue fallback.
			if (!int.TryParse(match.Groups[3].Value, out var day)) { return rDateTime; }
			if (!int.TryParse(monthStr, out var month)) { return rDateTime; }
			if (!int.TryParse(yearStr, out var year)) { return rDateTime; }

			var bOk = true;
			try
			{
				// Digit-shaped but impossible dates such as 20190230 land in the catch and stay
				// MinValue.
				rDateTime = new DateTime(year, month, day);
			}
			catch (Exception)
			{
				bOk = false;
			}

			// Groups.Count is fixed by the pattern, so this test is always true; a missing time
			// shows up as empty groups 5 to 7 instead.
			if (bOk && !ignoreTime && match.Groups.Count > 3)
			{

				var hourStr = match.Groups[5].Value;
				var minuteStr = match.Groups[6].Value;
				var secondStr = match.Groups[7].Value;

				// When the time part is absent, hour parsing fails and the date at midnight,
				// already set above, is returned.
				if (!int.TryParse(hourStr, out var hour)) { return rDateTime; }
				if (!int.TryParse(minuteStr, out var minute)) { return rDateTime; }
				if (!int.TryParse(secondStr, out var second)) { return rDateTime; }

				try
				{
					// An out-of-range time such as 25:00:00 leaves the midnight date in place.
					rDateTime = new DateTime(year, month, day, hour, minute, second);
				}
				catch (Exception)
				{

				}
			}

			return rDateTime;
		}

		/// <summary>
		///Determines the first day of year
		/// </summary>
		/// <param name="year">year of which first day is to be determined</param>
		/// <returns>first day of a year (system.DateTime)</returns>
		public static DateTime FirstDayOfYear(int year)
		{
			return new DateTime(year, 1, 1);
		}

		/// <summary>
		///Determines the first day of a year
		/// </summary>
		/// <param name="forDate">reference date from which to determine first day of a year</param>
		/// <returns>first day of a year (system.DateTime)</returns>
		public static DateTime FirstDayOfYear(DateTime forDate)
		{
			return new DateTime(forDate.Year, 1, 1);
		}

		/// <summary>
		/// Determines the last day of a year
		/// </summary>
		/// <param name="year">year of which first day is to be determined</param>
		/// <returns>last day of a year (system.DateTime)</returns>
		public static DateTime LastDayOfYear(int year)
		{
			return new DateTime(year, 12, 31);
		}

		/// <summary>
		/// Determines the last day of a year
		/// </summary>
		/// <param name="forDate">forDate reference date from which to determine first day of a year</param>
		/// <returns>last day of a year (system.DateTime)</returns>
		public static DateTime LastDayOfYear(DateTime forDate)
		{
			return new DateTime(forDate.Year, 12, 31);
		}

		/// <summary>
		/// Determines first day of a month for specified year and month
		/// </summary>
		/// <param name="year">of this year</param>
		/// <param name="month">for this month</param>
		/// <returns>last day of a month (system.DateTime)</returns>
		public static DateTime FirstDayOfMonth(int year, int month)
		{
			return new DateTime(year, month, 1);
		}

		/// <summary>
		/// Determines first day of a month for cuurent year and specified month
		/// </summary>
		/// <param name="forDate"></param>
		/// <returns>first day of a month (system.DateTime)</returns>
		public static DateTime FirstDayOfMonth(DateTime forDate)
		{
			return new DateTime(forDate.Year, forDate.Month, 1);
		}

		/// <summary>
		/// Determines last day of a month for cuurent year and specified month
		/// </summary>
		/// <param name="forDate"></param>
		/// <returns>last day of a month (system.DateTime)</returns>
		public static DateTime LastDayOfMonth(DateTime forDate)
		{
			// DaysInMonth handles leap years, e.g. February 2020 ends on the 29th and February
			// 2019 on the 28th.
			return new DateTime(forDate.Year, forDate.Month, DateTime.DaysInMonth(forDate.Year, forDate.Month));
		}

		/// <summary>
		/// Determines last day of a month for specified year and month
		/// </summary>
		/// <param name="year">of this year</param>
		/// <param name="month">for this month</param>
		/// <returns>last day of a month (system.DateTime)</returns>
		public static DateTime LastDayOfMonth(int year, int month)
		{
			return new DateTime(year, month, DateTime.DaysInMonth(year, month));
		}

		/// <summary>
		/// Determines last day of a month for specified year and month and formats the result as desired
		/// </summary>
		/// <param name="year">of year</param>
		/// <param name="month">of month</param>
		/// <param name="format">format in which to return date</param>
		/// <returns>formatted string representing date</returns>
		public static string LastDayOfMonth(int year, int month, string format = ISODateFormat)
		{
			return IsoDate(new DateTime(year, month, DateTime.DaysInMonth(year, month)), format);
		}

		/// <summary>
		/// Calculates first day of the week for given date see ISO recommendation
		/// </summary>
		/// <param name="forDate">for which to calculate</param>
		/// <returns>first day of the week</returns>
		public static DateTime FirstDayOfWeek(DateTime forDate)
		{
			// Shifts Sunday-based numbering to Monday-based: Sunday (0) goes back 6 days, Monday
			// (1) goes back 0, Wednesday (3) goes back 2. The time of day is kept.
			int nDaysBack = ((int)forDate.DayOfWeek + 6) % 7;
			return forDate.AddDays(-nDaysBack);
		}

		/// <summary>
		/// Calculates last day of the week for given date
		/// </summary>
		/// <param name="forDate">for which to calculate</param>
		/// <returns>last day of the week</returns>
		public static DateTime LastDayOfWeek(DateTime forDate)
		{
			// Always the Sunday six days after that Monday, with the same time of day.
			return FirstDayOfWeek(forDate).AddDays(6);
		}

		/// <summary>
		/// Formats date interval
		/// </summary>
		/// <param name="startIsoDate">e.g. 20120101</param>
		/// <param name="endIsoDate">e.g 20121031</param>
		/// <param name="delimiter">delimiter - default is '--'</param>
		/// <param name="longFormat"></param>
		/// <returns>e.g. 20120101--31</returns>
		public static string FormatIsoInterval(
			string startIsoDate,
			string endIsoDate,
			string delimiter = "--",
			bool longFormat = false)
		{
			Preconditions.CheckNotNull(startIsoDate, nameof(startIsoDate));
			Preconditions.CheckNotNull(endIsoDate, nameof(endIsoDate));

			if (longFormat)
			{
				return startIsoDate + delimiter + endIsoDate;
			}

			// Both dates need at least 6 characters in the short form, or Substring throws.
			if (startIsoDate.Substring(0, 4) == endIsoDate.Substring(0, 4))
			{
				int nFrom = 4;
				if (startIsoDate.Substring(4, 2) == endIsoDate.Substring(4, 2))
				{
					nFrom = nFrom + 2;
				}
				// Same year drops the year from the end date: 20120101 and 20121031 give
				// 20120101--1031; same month also drops the month, giving 20120101--31.
				endIsoDate = endIsoDate.Substring(nFrom);
			}

			return startIsoDate + delimiter + endIsoDate;
		}

		private const string HumanISODateTimeFormat = "yyyy-MM-dd HH:mm:ss";
		private const string HumanISODateTimeFormatExtended = "yyyy-MM-dd HH:mm:ss.ffffff";
		private const string ZuluZone = "Z";

		/// <summary>
		/// Determines UTC time, and converts it to human ISO date time string, with appended Z
		/// </summary>
		/// <param name="extended">if true .ffffff will be added</param>
		/// <returns>e.g. 2012-12-31 16:30:00Z</returns>
		public static string HumanIsoDateTimeUtcNow(bool extended = false)
		{
			if (!extended)
			{
				return DateTime.UtcNow.ToString(HumanISODateTimeFormat, CultureInfo.InvariantCulture) + ZuluZone;
			}
			return DateTime.UtcNow.ToString(HumanISODateTimeFormatExtended, CultureInfo.InvariantCulture) + ZuluZone;
		}

		/// <summary>
		/// Converts local time to human ISO date time string, with appended zone
		///  - set to "" if you wish nothing appended at the end of converted date time
		/// </summary>
		/// <param name="actualDate">actual date to convert - if not set assumes current time</param>
		/// <param name="zone">zone information to add</param>
		/// <param name="extended">if true .ffffff will be added</param>
		/// <remarks>add Z as zone if actualDate is UTC.Now - to indicate UTC zone - or sent actualDate.ToUniversalTime()</remarks>
		/// <returns>e.g. 2012-12-31 16:30:00 zone</returns>
		public static string HumanIsoDateTime(this DateTime actualDate, string zone = "", bool extended = false)
		{
			if (!extended)
			{
				return actualDate.ToString(HumanISODateTimeFormat, CultureInfo.InvariantCulture) + zone;
			}
			return actualDate.ToString(HumanISODateTimeFormatExtended, CultureInfo.InvariantCulture) + zone;
		}

		/// <summary>
		/// Converts local time to human ISO date time string, with appended Z constant
		/// </summary>
		/// <param name="actualDate">use this date if specified otherwise use current local time</param>
		/// <param name="extended">for sql server - human readable datetime with ticks (millisec not enough)</param>
		/// <remarks>appends Z to the end of converted date - indicating UTC zone Zulu time</remarks>
		/// <returns>e.g. 2012-12-31 16:30:00Z</returns>
		public static string HumanIsoDateTimeZulu(this DateTime actualDate, bool extended = false)
		{
			if (!extended)
			{
				return actualDate.ToString(HumanISODateTimeFormat, CultureInfo.InvariantCulture) + ZuluZone;
			}
			return actualDate.ToString(HumanISODateTimeFormatExtended, CultureInfo.InvariantCulture) + ZuluZone;
		}

		/// <summary>
		/// Converts local time to human ISO date time string, with appended zone (appends local time set to null for Now) ,
		/// appends "+00:00" e.g. at the end taken from the offset of the date
		/// </summary>
		/// <param name="actualDate">use this date if specified otherwise use current local time</param>
		/// <param name="extended">for sql server - human readable datetime with ticks (millisec not enough)</param>
		/// <remarks>For proper timezone of any local time use NodaTime library and Zonedateitme</remarks>
		/// <returns>e.g. 2012-12-31 16:30:00+01:00</returns>
		public static string HumanIsoDateTimeWithZone(DateTimeOffset? actualDate = null, bool extended = false)
		{
			DateTimeOffset dt = actualDate ?? DateTimeOffset.Now;
			TimeSpan localOffset = dt.Offset;
			// The sign is written separately because TimeSpan's hh format drops it; -05:30 is
			// shown as "-05:30" and zero as "+00:00".
			string shortZone = (localOffset < TimeSpan.Zero ? "-" : "+") +
							   localOffset.ToString(@"hh\:mm", CultureInfo.InvariantCulture);

			if (!extended)
			{
				return dt.ToString(HumanISODateTimeFormat, CultureInfo.InvariantCulture) + shortZone;
			}
			return dt.ToString(HumanISODateTimeFormatExtended, CultureInfo.InvariantCulture) + shortZone;
		}

		/// <summary>
		/// Returns next day (first one after date specified in dt) specified by "day" - it might be the day in dt
		/// </summary>
		/// <param name="day">desired day of week</param>
		/// <param name="dt">datetime reference</param>
		/// <returns>desired day of week</returns>
		public static DateTime NextDayAfter(DayOfWeek day, DateTime dt)
		{
			// Returns dt itself when it already falls on the wanted day, otherwise steps forward
			// at most six days.
			while (dt.DayOfWeek != day)
				dt = dt.AddDays(1);
			return dt;
		}

		/// <summary>
		/// Returns previous day (first one before date specified in dt) specified by "day" - it might be the day in dt
		/// </summary>
		/// <param name="day">desired day of week</param>
		/// <param name="dt">datetime reference</param>
		/// <returns>desired day of week on or before dt</returns>
		public static DateTime NextDayBefore(DayOfWeek day, DateTime dt)
		{
			// Returns dt itself when it already falls on the wanted day, otherwise steps back at
			// most six days.
			while (dt.DayOfWeek != day)
				dt = dt.AddDays(-1);
			return dt;
		}

		/// <summary> Returns first DateTime if it is greater than second otherwise returns second. </summary>
		/// <param name="d1"> first DateTime </param>
		/// <param name="d2"> second DateTime </param>
		/// <returns> DateTime </returns>
		public static DateTime MaxDateTime(DateTime d1, DateTime d2)
		{
			// When both are equal, d2 is returned.
			return d1 > d2 ? d1 : d2;
		}
	}
}
