using System;
using System.Net.Sockets;
using System.IO;
using System.Globalization;

namespace Pelneto.Net
{
	/// <summary>
	/// Performs queries to official U.S. time servers to retreive the official, correct UTC time.
	/// </summary>
	public sealed class ServerTime
	{
		private ServerTime()
		{
		}

		/// <summary>
		/// Returns the current UTC time on success or <see cref="DateTime.MinValue"/> on failure.
		/// </summary>
		/// <returns>Returns atomic time GMT/UTC</returns>
		public static DateTime GetServerTime()
		{
			// Servers are tried in order until one returns a parsed time; each failure can cost a
			// connect timeout.
			foreach (string server in s_servers)
			{
				DateTime serverTime = ConnectServer(server);
				if (serverTime > DateTime.MinValue) return serverTime;
			}
			return DateTime.MinValue;
		}

		/// <summary>
		/// This is the real work - Connects to a single server to get the official time.
		/// </summary>
		/// <param name="host">Server IP address.</param>
		/// <returns>Returns DateTime.MinValue on failure.</returns>
		private static DateTime ConnectServer(string host)
		{
			string timeString;

			try
			{
				// Port 13 is the daytime service; the server sends one line and closes the
				// connection, which ends ReadToEnd.
				using (var time = new TcpClient(host, 13))
				{
					using (StreamReader reader = new StreamReader(time.GetStream()))
					{
						// This value is never read.
						DateTime old = DateTime.UtcNow;

						timeString = reader.ReadToEnd();
					}
				}
			}
			catch (Exception)
			{
				return DateTime.MinValue;
			}

			// The field checks below index up to position 46, so shorter replies are rejected
			// before Substring can throw.
			if (timeString == null || timeString.Length < 47)
				return DateTime.MinValue;

			// Accepts only replies that carry the UTC(NIST) marker at the fixed offset.
			if (timeString.Substring(38, 9) != "UTC(NIST)")
				return DateTime.MinValue;

			// Only a '0' at this position is accepted; any other value there rejects the reply.
			if (timeString.Substring(30, 1) != "0")
				return DateTime.MinValue;

			// Offsets assume a leading newline before the 5-digit day number; a malformed digit
			// field throws FormatException, which is not caught here.
			int jDay   = int.Parse(timeString.Substring( 1, 5), CultureInfo.InvariantCulture);
			int year   = int.Parse(timeString.Substring( 7, 2), CultureInfo.InvariantCulture);
			int month  = int.Parse(timeString.Substring(10, 2), CultureInfo.InvariantCulture);
			int day    = int.Parse(timeString.Substring(13, 2), CultureInfo.InvariantCulture);
			int hour   = int.Parse(timeString.Substring(16, 2), CultureInfo.InvariantCulture);
			int minute = int.Parse(timeString.Substring(19, 2), CultureInfo.InvariantCulture);
			int second = int.Parse(timeString.Substring(22, 2), CultureInfo.InvariantCulture);

			if(jDay < 15020)
				return DateTime.MinValue;  //This fails for dates before 1-1-1900

			// The day number picks the century for the two-digit year: above 51544 adds 2000,
			// otherwise 1900, so "24" becomes 2024.
			if (jDay > 51544)
				year += 2000;
			else
				year += 1900;

			// The result has DateTimeKind.Unspecified although the value is UTC.
			return new DateTime(year, month, day, hour, minute, second);
		}

		private static readonly string[] s_servers = new string []
			{
				"129.6.15.28",
				"129.6.15.29",
				"132.163.4.101",
				"132.163.4.102",
				"132.163.4.103",
				"128.138.140.44",
				"192.43.244.18",
				"131.107.1.10",
				"66.243.43.21",
				"216.200.93.8",
				"208.184.49.9",
				"207.126.98.204",
				"205.188.185.33",
			};
	}
}
