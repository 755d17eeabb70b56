/*
 * Accumulates the call count, total elapsed time and error count for one named operation.
 */
using System;

namespace Pelneto.Core {

	public class TimeOperationStat : ITimeOperationStat {
		public string Operation { get; set; }
		public int Count { get; set; }
		public TimeSpan TotalElapsed { get; set; }
		public int ErrorsCount { get; set; }

		public TimeOperationStat( string operation ) {
			Operation = operation;
			Count = 0;
			ErrorsCount = 0;
		}

		public void AddCall( TimeSpan elapsed ) {
			// The first call overwrites TotalElapsed, so any value assigned before it is
			// discarded.
			if ( Count < 1 )
				TotalElapsed = elapsed;
			else
				TotalElapsed = TotalElapsed + elapsed;
			Count++;
		}

		public void AddError() {
			ErrorsCount++;
		}
	}
}
