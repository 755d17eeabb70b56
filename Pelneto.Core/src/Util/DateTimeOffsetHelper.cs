using System;
using System.Globalization;
using System.Text.RegularExpressions;

using Pelneto.Extensions;

namespace Pelneto.Util
{
	/// <summary>
	/// Class DateTimeOffsetHelper.
	/// </summary>
	public sealed class DateTimeOffsetHelper
	{
		// Remember module timezone - set to local replace with timeZone if needed
		private readonly TimeZoneInfo _localZone;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateTimeOffsetHelper"/> class.
		/// </summary>
		/// <param name="localZone">The local zone.</param>
		public DateTimeOffsetHelper(TimeZoneInfo localZone = null)
		{
			// Common timezone might be sent
			_localZone = localZone ?? TimeZoneInfo.Local;
		}

		/// <summary>
		/// Returns the specified date as a string in the format specified
		/// (or "yyyyMMdd" if no format string provided)
		/// </summary>
		/// <param name="format"></param>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>s DateTimeOffset.Now as a string in ISO format (i.e. 20190315)</returns>
		public static string IsoDateNow(string format = ISODateFormat)
		{
			// Uses the local offset of DateTimeOffset.Now, so the date is the local calendar date.
			return IsoDate(DateTimeOffset.Now, format);
		}

		/// <summary>
		/// Returns the specified date as a string in the format specified
		/// (or "yyyyMMdd" if no format string provided)
		/// </summary>
		/// <param name="format"></param>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>DateTimeOffset.UtcNow as a string in ISO format (i.e. 20190315)</returns>
		public static string IsoDateUtcNow(string format = ISODateFormat)
		{
			return IsoDate(DateTimeOffset.UtcNow, format);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyyMMddHHmmss"
		/// </summary>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>DateTimeOffset.Now as a string in ISO format (i.e. 20190315092225)</returns>
		public static string IsoDateTimeNow(string format = ISODateTimeFormat)
		{
			// Here the default format has no delimiters (yyyyMMddHHmmss), unlike the DateTime
			// helper's constant of the same name.
			return IsoDateTime(DateTimeOffset.Now, format);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyyMMddHHmmss"
		/// </summary>
		/// <param name="format"></param>
		/// <returns>DateTimeOffset.UtcNow as a string in ISO format (i.e. 20190315092225)</returns>
		public static string IsoDateTimeUtcNow(string format = ISODateTimeFormat)
		{
			return IsoDateTime(DateTimeOffset.UtcNow, format);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyy-MM-ddTHH:mm:ss"
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// </summary>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>DateTimeOffset.Now as a string in ISO format (i.e. 2019-03-15T09:22:25)</returns>
		public static string PyIsoDateTimeNow()
		{
			return DateTimeOffset.Now.ToString(PyISODateTimeFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyy-MM-ddTHH:mm:ssZ"
		/// </summary>
		/// <param name="zone">zone indication - "Z" for UTC, "" for local time</param>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>DateTimeOffset.UtcNow as a string in ISO format (i.e. 2019-03-19T07:23:08Z)</returns>
		public static string PyIsoDateTimeUtcNow(string zone = ZuluZone)
		{
			return DateTimeOffset.UtcNow.ToString(PyISODateTimeFormat, CultureInfo.InvariantCulture) + zone;
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyy-MM-ddTHH:mm:ss"
		/// (or @"yyyy-MM-ddTHH:mm:ssZ" if a UTC equivalent, with Z for zone,
		/// is specified with UTC value - set to null if you wish to return local representation
		/// </summary>
		/// <param name="actualDateTime">actual date and time to format</param>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>DateTimeOffset.UtcNow as a string in ISO format (i.e. 2019-03-15T09:22:27Z)</returns>
		public static string PyIsoDateTime(DateTimeOffset actualDateTime)
		{
			return actualDateTime.ToString(PyISODateTimeFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyyMMdd"
		/// </summary>
		/// <param name="actualDate"></param>
		/// <param name="format"></param>
		/// <returns></returns>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>DateTimeOffset.UtcNow as a string in ISO format (i.e. 20190315)</returns>
		public static string IsoDate(DateTimeOffset actualDate, string format = ISODateFormat)
		{
			return actualDate.ToString(format, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the specified date as a string in the format "yyyyMMddHHmmss"
		/// </summary>
		/// <param name="actualDateTime">actual date and time to format</param>
		/// <param name="format"></param>
		/// <remarks>Invariant culture will be used for conversion</remarks>
		/// <returns>DateTimeOffset.UtcNow as a string in ISO format (i.e. 20190315092224)</returns>
		public static string IsoDateTime(DateTimeOffset actualDateTime, string format = ISODateTimeFormat)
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
			return string.Compare(early.Substring(0, 14), late.Substring(0, 14), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Gets the date time offset for the zone.
		/// </summary>
		/// <param name="year">The year.</param>
		/// <param name="month">The month.</param>
		/// <param name="day">The day.</param>
		/// <param name="hour">The hour.</param>
		/// <param name="minute">The minute.</param>
		/// <param name="second">The second.</param>
		/// <param name="localZone">The local zone.</param>
		/// <returns>System.DateTimeOffset.</returns>
		public DateTimeOffset GetDateTimeOffsetForZone(
			int year,
			int month,
			int day,
			int hour = 0,
			int minute = 0,
			int second = 0,
			TimeZoneInfo localZone = null)
		{
			var dt = new DateTime(year, month, day, hour, minute, second);
			return GetDateTimeOffsetForZone(dt, localZone);
		}

		/// <summary>
		/// Gets the date time offset for zone.
		/// </summary>
		/// <param name="dt">The dt.</param>
		/// <param name="localZone">The local zone.</param>
		/// <returns>System.DateTimeOffset.</returns>
		public DateTimeOffset GetDateTimeOffsetForZone(DateTime dt, TimeZoneInfo localZone = null)
		{
			// A zone passed per call wins over the one chosen at construction.
			localZone = localZone ?? _localZone;
			// The offset comes from the zone for this wall-clock time, so summer and winter dates
			// in one zone get different offsets. An invalid local time in a daylight-saving gap is
			// still turned into an offset here.
			TimeSpan offset = localZone.GetUtcOffset(dt);
			// The DateTimeOffset constructor throws when dt has Kind Utc or Local and the offset
			// does not match that kind.
			return new DateTimeOffset(dt, offset);
		}

		/// <summary>
		/// Gets the date time offset for zone.
		/// </summary>
		/// <param name="dt">The dt.</param>
		/// <returns>System.DateTimeOffset.</returns>
		public static DateTimeOffset GetDateTimeOffsetForLocal(DateTime dt)
		{
			TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(dt);
			return new DateTimeOffset(dt, offset);
		}

		// International format - first Monday of a year is first week of the year

		/// <summary>
		/// Determines the date of a first monday in a year - depending on the date of first day of a year
		/// </summary>
		/// <param name="nYear"></param>
		/// <returns></returns>
		public DateTimeOffset IsoFirstMonday(int nYear)
		{
			// The offset does not change the weekday, which comes from the local wall-clock date
			// of 1 January.
			var offsetDate = GetDateTimeOffsetForZone(nYear, 1, 1);
			int nStep = 1;

			// Monday to Thursday step back to the previous Monday, Friday to Sunday step forward
			// to the next one; Sunday is excluded because it has the lowest DayOfWeek value.
			if (offsetDate.DayOfWeek <= DayOfWeek.Thursday && offsetDate.DayOfWeek != DayOfWeek.Sunday)
			{
				nStep = -1;
			}

			//first monday is the date
			while (offsetDate.DayOfWeek != DayOfWeek.Monday)
			{
				// AddDays keeps the offset of 1 January even when the Monday falls in the previous
				// year.
				offsetDate = offsetDate.AddDays(nStep);
			}

			return offsetDate;
		}

		// Also tries to find out zone applicable for date specified using local zone for the module
		/// <summary>
		/// Special comparison of Croatian formats dd.MM.yyyy.
		/// </summary>
		/// <param name="prije">prije</param>
		/// <param name="poslije">poslije</param>
		/// <returns>-1, 0, 1 (less, equal, greater)</returns>
		public int CompareDateHrFormat(string prije, string poslije)
		{
			Preconditions.CheckNotNull(prije, nameof(prije));
			Preconditions.CheckNotNull(poslije, nameof(poslije));

			// Unparsable input becomes DateTimeOffset.MinValue and sorts before any valid date.
			var prijeDt = HrStringToDateTime(prije);
			var poslijeDt = HrStringToDateTime(poslije);

			int rslt = 0;
			// DateTimeOffset compares the UTC instants, so two dates in zones with different
			// offsets are ordered by real time.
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
		/// Converts hr date time (dd.MM.yyyy) string to DateTimeOffset - DateTimeOffset.MinValue if failed
		/// </summary>
		/// <param name="date">dd.MM.yyyy string</param>
		/// <returns>DateTimeOffset based on dd.MM.yyyy string or DateTimeOffset.MinValue if date could not be converted</returns>
		public DateTimeOffset HrStringToDateTime(string date)
		{
			Preconditions.CheckNotNull(date, nameof(date));

			DateTimeOffset rDateTime = DateTimeOffset.MinValue;
			var separator = new char[] { '.' };
			string[] datumi = date.Split(separator);
			int nDay;
			int nMonth;
			int nYear;
			if (datumi.Length == 3
				&& int.TryParse(datumi[2], out nYear)
				&& int.TryParse(datumi[1], out nMonth)
				&& int.TryParse(datumi[0], out nDay))
			{
				// The date is placed at local midnight in the zone of this instance; impossible
				// dates such as 31.02. leave MinValue.
				try
				{
					rDateTime = GetDateTimeOffsetForZone(nYear, nMonth, nDay);
				}
				catch (ArgumentException)
				{
					rDateTime = DateTimeOffset.MinValue;
				}
			}
			return rDateTime;
		}

		/// <summary>
		/// Converts date time (yyyy-MM-dd) string to DateTimeOffset (DateTimeOffset.MinValue if failed)
		/// </summary>
		/// <param name="date">date to convert - assumed in iso format</param>
		/// <param name="ignoreTime">if true time will not be considered for parsing </param>
		/// <returns>converted DateTimeOffset or DateTimeOffset.MinValue if failed to convert date</returns>
		public DateTimeOffset IsoStringToDateTime(string date, bool ignoreTime = true)
		{
			var rDateTime = DateTimeOffset.MinValue;
			// The captured offset and fraction are never used; the zone of this instance sets the
			// offset instead.
			var regex = new Regex(@"(\d{4})-?(\d{2})-?(\d{2})[ T]?((\d{2}):?(\d{2}):?(\d{2})(\.\d+)?([ ]?([-+]\d+))?)?",
										  RegexOptions.Compiled
										  | RegexOptions.IgnoreCase
										  | RegexOptions.CultureInvariant);
			var match = regex.Match(date);
			if (!match.Success) { return rDateTime; }

			var yearStr = match.Groups[1].Value;
			var monthStr = match.Groups[2].Value;
			if (!int.TryParse(match.Groups[3].Value, out var day)) { return rDateTime; }
			if (!int.TryParse(monthStr, out var month)) { return rDateTime; }
			if (!int.TryParse(yearStr, out var year)) { return rDateTime; }

			var bOk = true;
			try
			{
				// Impossible dates such as 20190230 are caught and leave MinValue.
				rDateTime = GetDateTimeOffsetForZone(year, month, day);
			}
			catch (Exception)
			{
				bOk = false;
			}

			if (bOk && !ignoreTime && match.Groups.Count > 3)
			{

				var hourStr = match.Groups[5].Value;
				var minuteStr = match.Groups[6].Value;
				var secondStr = match.Groups[7].Value;

				if (!int.TryParse(hourStr, out var hour)) { return rDateTime; }
				if (!int.TryParse(minuteStr, out var minute)) { return rDateTime; }
				if (!int.TryParse(secondStr, out var second)) { return rDateTime; }

				try
				{
					// An out-of-range time leaves the midnight value from above.
					rDateTime = GetDateTimeOffsetForZone(year, month, day, hour, minute, second);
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
		public DateTimeOffset FirstDayOfYear(int year)
		{
			return GetDateTimeOffsetForZone(year, 1, 1);
		}

		/// <summary>
		///Determines the first day of a year
		/// </summary>
		/// <param name="forDate">reference date from which to determine first day of a year</param>
		/// <returns>first day of a year (system.DateTime)</returns>
		public DateTimeOffset FirstDayOfYear(DateTimeOffset forDate)
		{
			return GetDateTimeOffsetForZone(forDate.Year, 1, 1);
		}

		/// <summary>
		/// Determines the last day of a year
		/// </summary>
		/// <param name="year">year of which first day is to be determined</param>
		/// <returns>last day of a year (system.DateTime)</returns>
		public DateTimeOffset LastDayOfYear(int year)
		{
			return GetDateTimeOffsetForZone(year, 12, 31);
		}

		/// <summary>
		/// Determines the last day of a year
		/// </summary>
		/// <param name="forDate">forDate reference date from which to determine first day of a year</param>
		/// <returns>last day of a year (system.DateTime)</returns>
		public DateTimeOffset LastDayOfYear(DateTimeOffset forDate)
		{
			return GetDateTimeOffsetForZone(forDate.Year, 12, 31);
		}

		/// <summary>
		/// Determines first day of a month for specified year and month
		/// </summary>
		/// <param name="year">of this year</param>
		/// <param name="month">for this month</param>
		/// <returns>last day of a month (system.DateTime)</returns>
		public DateTimeOffset FirstDayOfMonth(int year, int month)
		{
			return GetDateTimeOffsetForZone(year, month, 1);
		}

		/// <summary>
		/// Determines first day of a month for cuurent year and specified month
		/// </summary>
		/// <param name="forDate"></param>
		/// <returns>first day of a month (system.DateTime)</returns>
		public DateTimeOffset FirstDayOfMonth(DateTimeOffset forDate)
		{
			return GetDateTimeOffsetForZone(forDate.Year, forDate.Month, 1);
		}

		/// <summary>
		/// Determines last day of a month for cuurent year and specified month
		/// </summary>
		/// <param name="forDate"></param>
		/// <returns>last day of a month (system.DateTime)</returns>
		public DateTimeOffset LastDayOfMonth(DateTimeOffset forDate)
		{
			// Only the year and month of forDate are used; its own offset is dropped and the zone
			// of this instance is applied.
			return GetDateTimeOffsetForZone(forDate.Year, forDate.Month, DateTime.DaysInMonth(forDate.Year, forDate.Month));
		}

		/// <summary>
		/// Determines last day of a month for specified year and month
		/// </summary>
		/// <param name="year">of this year</param>
		/// <param name="month">for this month</param>
		/// <returns>last day of a month (system.DateTime)</returns>
		public DateTimeOffset LastDayOfMonth(int year, int month)
		{
			return GetDateTimeOffsetForZone(year, month, DateTime.DaysInMonth(year, month));
		}

		/// <summary>
		/// Determines last day of a month for specified year and month
		/// </summary>
		/// <param name="year">of this year</param>
		/// <param name="month">for this month</param>
		/// <param name="format">format in which to return date</param>
		/// <returns>last day of a month (system.DateTime)</returns>
		public string LastDayOfMonth(int year, int month, string format = ISODateFormat)
		{
			return IsoDate(GetDateTimeOffsetForZone(year, month, DateTime.DaysInMonth(year, month)), format);
		}

		/// <summary>
		/// Calculates first day of the week for given date see ISO recommendation
		/// </summary>
		/// <param name="forDate">for which to calculate</param>
		/// <returns>first day of the week</returns>
		public static DateTimeOffset FirstDayOfWeek(DateTimeOffset forDate)
		{
			// Sunday (0) goes back 6 days and Monday goes back 0, giving a Monday-started week
			// with the offset and time kept.
			int nDaysBack = ((int)forDate.DayOfWeek + 6) % 7;
			return forDate.AddDays(-nDaysBack);
		}

		/// <summary>
		/// Calculates last day of the week for given date
		/// </summary>
		/// <param name="forDate">for which to calculate</param>
		/// <returns>last day of the week</returns>
		public static DateTimeOffset LastDayOfWeek(DateTimeOffset forDate)
		{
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

			// In the short form both dates need at least 6 characters, or Substring throws.
			if (startIsoDate.Substring(0, 4) == endIsoDate.Substring(0, 4))
			{
				int nFrom = 4;
				if (startIsoDate.Substring(4, 2) == endIsoDate.Substring(4, 2))
				{
					nFrom = nFrom + 2;
				}
				// 20120101 and 20121031 give 20120101--1031; within one month the end becomes 31.
				endIsoDate = endIsoDate.Substring(nFrom);
			}

			return startIsoDate + delimiter + endIsoDate;
		}

		/// <summary>
		/// Converts current UTC time to human ISO date time string, with appended Z
		/// </summary>
		/// <param name="extended">for sql server - human readable datetime with ticks (millisec not enough)</param>
		/// <remarks>appends Z to the end of converted date - indicating UTC zone Zulu time</remarks>
		/// <returns>e.g. 2012-12-31 16:30:00Z</returns>
		public static string HumanIsoDateTimeUtcNow(bool extended = false)
		{
			if (!extended)
			{
				return DateTimeOffset.UtcNow.ToString(HumanISODateTimeFormat, CultureInfo.InvariantCulture) + "Z";
			}
			return DateTimeOffset.UtcNow.ToString(HumanISODateTimeFormatExtended, CultureInfo.InvariantCulture) + "Z";
		}

		/// <summary>
		/// Converts local time to human ISO date time string, with appended zone indication Z or +02:30 e.g at the end
		/// </summary>
		/// <param name="extended">for sql server - human readable datetime with ticks (millisec not enough)</param>
		/// <remarks>For specific timezone - use NodaTime</remarks>
		/// <returns>e.g. 2012-12-31 16:30:00 zone +01:30</returns>
		public static string HumanIsoDateTimeNowWithZone(bool extended = false)
		{
			if (!extended)
			{
				// The zzz specifier writes the offset after a space, e.g. "2012-12-31 16:30:00
				// +01:00".
				return DateTimeOffset.Now.ToString(HumanISODateTimeWithZoneFormat, CultureInfo.InvariantCulture);
			}
			return DateTimeOffset.Now.ToString(HumanISODateTimeWithZoneFormatExtended, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts local time (use Now if not set) to ISO date time string with offset e.g 2019-01-05T10:20:23-08:00
		/// </summary>
		/// <param name="actualDate">use this date if specified otherwise use current local time</param>
		/// <remarks>Offset is returned as number of hours from UTC!!!</remarks>
		/// <returns>e.g. - 2019-01-05T10:20:23-08:00</returns>
		public static string IsoDateTimeNowWithZone(DateTimeOffset actualDate = default)
		{
			// default is 0001-01-01 with zero offset, so that exact value is treated as "not
			// given" and replaced by now.
			if (actualDate == default)
			{
				actualDate = DateTimeOffset.Now;
			}
			// The round-trip format writes seven fractional digits and the offset, e.g.
			// 2019-01-05T10:20:23.0000000-08:00.
			return actualDate.ToString("o");
		}

		/// <summary>
		/// Converts local time to human ISO date time string, with appended zone (appends local time if nothing sent)
		///  - set to "" if you wish nothing appended at the end of converted date time
		/// </summary>
		/// <param name="actualDate">actual date to convert - if not set assumes current time</param>
		/// <param name="zone">zone information to add</param>
		/// <param name="extended">if true .ffffff will be added</param>
		/// <remarks>add Z as zone if actualDate is UTC.Now - to indicate UTC zone - or sent actualDate.ToUniversalTime()</remarks>
		/// <returns>e.g. 2012-12-31 16:30:00 zone</returns>
		public static string HumanIsoDateTime(DateTimeOffset actualDate, string zone = "", bool extended = false)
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
		public static string HumanIsoDateTimeZulu(DateTimeOffset actualDate, bool extended = false)
		{
			if (!extended)
			{
				return actualDate.ToString(HumanISODateTimeFormat, CultureInfo.InvariantCulture) + "Z";
			}
			return actualDate.ToString(HumanISODateTimeFormatExtended, CultureInfo.InvariantCulture) + "Z";
		}

		/// <summary>
		/// Converts local time to human ISO date time string, with appended zone (appends local time set to null for Now) ,
		/// appends "+00:00" e.g at the end - for UTC use actualDate.ToUniversalTime
		/// </summary>
		/// <param name="actualDate">use this date if specified otherwise use current local time</param>
		/// <param name="extended">for sql server - human readable datetime with ticks (millisec not enough)</param>
		/// <remarks>For proper timezone of any local time use NodaTime library and Zonedateitme</remarks>
		/// <returns>e.g. 2012-12-31 16:30:00+01:30</returns>
		public static string HumanIsoDateTimeWithZone(DateTimeOffset? actualDate = null, bool extended = false)
		{
			var dt = actualDate ?? DateTimeOffset.Now;
			var localOffset = dt.Offset;
			// TimeSpan's hh format has no sign, so it is added by hand; a zero offset gives
			// "+00:00".
			var shortZone = (localOffset < TimeSpan.Zero ? "-" : "+") + localOffset.ToString(@"hh\:mm", CultureInfo.InvariantCulture);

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
		public static DateTimeOffset NextDayAfter(DayOfWeek day, DateTimeOffset dt)
		{
			// Returns dt itself when it already falls on the wanted day; at most six steps.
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
		public static DateTimeOffset NextDayBefore(DayOfWeek day, DateTimeOffset dt)
		{
			while (dt.DayOfWeek != day)
				dt = dt.AddDays(-1);
			return dt;
		}

		private const string ISODateFormat = "yyyyMMdd";
		/// <summary>
		/// This has no delimiters, unlike the DateTime helper's ISODateTimeFormat, which has dashes
		/// and the T.
		/// </summary>
		private const string ISODateTimeFormat = "yyyyMMddHHmmss";
		private const string PyISODateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
		private const string HumanISODateTimeFormat = "yyyy-MM-dd HH:mm:ss";
		private const string HumanISODateTimeWithZoneFormat = HumanISODateTimeFormat + " zzz";
		private const string HumanISODateTimeFormatExtended = HumanISODateTimeFormat + ".ffffff";
		private const string HumanISODateTimeWithZoneFormatExtended = HumanISODateTimeFormatExtended + " zzz";
		private const string ZuluZone = "Z";
	}
}
