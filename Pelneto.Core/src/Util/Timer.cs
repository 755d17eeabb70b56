/*
 * Measures elapsed UTC time between Start and Stop; call both, in that order, before reading a
 * duration, since unset fields stay DateTime.MinValue.
 */
using System;
using System.Threading;
using Pelneto.Core.Types;

namespace Pelneto.Util
{
	public class Timer
	{
		public void Start()
		{
			Thread.Sleep(0);
			_startTime = DateTime.UtcNow;
		}

		public void Stop()
		{
			_stopTime = DateTime.UtcNow;
		}

		public double DurationSeconds
		{
			get { return (_stopTime - _startTime).TotalSeconds; }
		}

		public string DurationHumanReadable
		{
			get { return TimeInterval.ToHumanReadable(_stopTime - _startTime); }
		}

		private DateTime _startTime;
		private DateTime _stopTime;
	}
}
