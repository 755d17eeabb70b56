/*
 * Lets worker code block while paused. Pause resets and Resume sets a ManualResetEventSlim that
 * starts out set (running). Waiters poll that event in slices of checkCtPeriod and also watch the
 * cancellation token.
 */
using System;
using System.Threading;

namespace Pelneto.Core {
	// https://stackoverflow.com/questions/18666092/pause-and-resume-threadpool-threads
	public class ResumeableHandler : IResumeableHandler, IDisposable {
		readonly ManualResetEventSlim _pauseEvent;
		readonly TimeSpan _checkCtPeriod;
		readonly CancellationToken _ct;
		bool _disposedValue;

		public ResumeableHandler( TimeSpan checkCtPeriod, CancellationToken ct ) {
			_checkCtPeriod = checkCtPeriod;
			_ct = ct;
			_pauseEvent = new ManualResetEventSlim( true );
		}

		public void Pause() => _pauseEvent.Reset();
		public bool IsPaused() => !_pauseEvent.IsSet;
		public void Resume() => _pauseEvent.Set();

		/// <summary>
		/// Returns true when resumed or cancelled, and false once maxWait has passed while still
		/// paused. The deadline is checked only between slices, so the wait can overrun by up to
		/// one checkCtPeriod.
		/// </summary>
		public bool WaitResume( TimeSpan maxWait ) {
			var giveUpAt = DateTime.UtcNow + maxWait;
			do {
				// Wait with a token throws OperationCanceledException when the token is cancelled,
				// so callers of either overload may get that exception instead of a return value.
				if ( _pauseEvent.Wait( _checkCtPeriod, _ct ) )
					return true;
				if ( _ct.IsCancellationRequested )
					return true;
			} while ( DateTime.UtcNow < giveUpAt );
			return false;
		}

		// true ako je zaustavljeno
		public bool WaitResume() {
			while ( !_pauseEvent.Wait( _checkCtPeriod, _ct ) ) {
				if ( _ct.IsCancellationRequested )
					break;
			}
			return _ct.IsCancellationRequested;
		}


		protected virtual void Dispose( bool disposing ) {
			if ( !_disposedValue ) {
				_pauseEvent.Dispose();
				_disposedValue = true;
			}
		}

		public void Dispose() {
			Dispose( true );
			GC.SuppressFinalize( this );
		}
	}
}
