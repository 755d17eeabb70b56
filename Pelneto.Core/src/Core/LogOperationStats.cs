/*
 * Formats timing statistics as a table with one row per operation that has at least one call, and
 * logs the table as a single info message. A first pass finds the longest operation name among the
 * counted entries, and that length becomes the first column's width. A second pass builds the
 * rows. Any exception is logged rather than thrown.
 */
using System.Collections.Generic;
using System.Globalization;
using Pelneto.Log;

namespace Pelneto.Core {
	public static class LogOperationStats {
		/// <summary>Prikaže statistiku koja je koletirana u ITimeOperationStat</summary>
		/// <param name="logger">ILogger na kojeg se operacija šalje</param>
		/// <param name="messageStats">Glavni podaci koji se prikazuju</param>
		/// <param name="operationTitle">Naslov stupca operacije (obično Poruka ili Operacija)</param>
		public static void Log<T>( ILogger logger, IReadOnlyDictionary<T, ITimeOperationStat> messageStats, string operationTitle = "Poruka" ) {
			try {
				if ( messageStats != null ) {
					int longestOperation = 0;
					foreach ( KeyValuePair<T, ITimeOperationStat> item in messageStats ) {
						ITimeOperationStat ss = item.Value;
						if ( ss.Count > 0 && ss.Operation.Length > longestOperation )
							longestOperation = ss.Operation.Length;
					}

					List<string> report = new List<string>();
					// Example: a longest name of 6 gives "{0,6} {1,12:0} {2,20:0.000}
					// {3,20:0.000}". Positive widths right-align, so "Send" is padded with two
					// leading spaces.
					string xfrmt = $"{{0,{longestOperation}}} {{1,12:0}} {{2,20:0.000}} {{3,20:0.000}}";
					string hfrmt = $"{{0,{longestOperation}}} {{1,12}} {{2,20}} {{3,20}}";

					foreach ( KeyValuePair<T, ITimeOperationStat> item in messageStats ) {
						ITimeOperationStat ss = item.Value; 
						int msgCount = ss.Count;
						if ( msgCount > 0 ) {
							double elapsed = ss.TotalElapsed.TotalSeconds;
							// The msgCount > 0 check rules out division by zero. For example, 3
							// calls totalling 1.5 s give an average of 0.500.
							double avg = elapsed / msgCount;
							report.Add( string.Format( CultureInfo.InvariantCulture, xfrmt, ss.Operation, msgCount.ToString( "D", CultureInfo.InvariantCulture ), elapsed, avg ) );
						}
					}

					// When no operation was counted, nothing is logged, not even the header.
					if ( report.Count > 0 )
						logger.LogInfo( "\n" + string.Format( CultureInfo.InvariantCulture, hfrmt, operationTitle, "Poslano", "Vrijeme (s)", "Prosjek (s)" )
							+ "\n" + string.Join( "\n", report ) );
				}
			} catch ( System.Exception exx ) {
				logger.LogException( "LogStats", exx );
			}
		}
	}
}
