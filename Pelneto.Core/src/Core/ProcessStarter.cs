/*
 * Relaunches a program from the newest runnable version folder returned by the injected finder; if
 * no finder is given, the calendar-version finder is used. Restart first resolves the executable
 * path. It then optionally waits for a given process id to exit and kills that process. Finally it
 * makes up to maxRetries start attempts, and while a process with the same name is running it
 * waits instead of starting, unless a kill just succeeded. Failures are logged, not thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Pelneto.Extensions;
using Pelneto.Log;

namespace Pelneto.Core {
	public class ProcessStarter {

		readonly ILogger _logger;
		readonly ILastRunnableLocalVersionFinder _lastRunnableVersionFinder;

		public ProcessStarter( ILogger logger, ILastRunnableLocalVersionFinder lastRunnableVersionFinder = null ) {
			_logger = logger;
			_lastRunnableVersionFinder = lastRunnableVersionFinder;
			if ( lastRunnableVersionFinder == null ) {
				_lastRunnableVersionFinder = new LastRunnableLocalCalVerFinder( _logger );
			}
		}

		public void Restart( string command, string folder, string args = "", int maxRetries = -1, int relaunchPauseInMs = -1, int pid = -1 ) {
			// A negative value falls back to 5 attempts. Zero stays zero, so the start loop never
			// runs.
			if ( maxRetries < 0 )
				maxRetries = 5;
			if ( relaunchPauseInMs < 1 )
				relaunchPauseInMs = 1000;

			// If the lookup throws, it is logged and nothing is killed or started.
			string qpath = string.Empty;
			try {
				folder = Environment.ExpandEnvironmentVariables( folder );
				string versionDir = _lastRunnableVersionFinder.Find( folder, command );
				if ( string.IsNullOrWhiteSpace( versionDir ) ) {
					_logger.LogError( "Ne postoji " + command + " u: " + folder );
					return;
				}
				// Example: folder C:\P, version folder 2022.12.03 and command app.exe give
				// C:\P\2022.12.03\app.exe.
				qpath = Path.Combine( Path.Combine( folder, versionDir ), command );

				_logger.LogInfo( "treba pokrenuti: " + qpath + " " + args );
			} catch ( Exception exx ) {
				_logger.LogException( "", exx );
				return;
			}

			bool killed = false;
			if ( pid > 0 ) {
				bool stillRunning = false;
				try {
					// GetProcessById throws when no process has that id. The exception is logged
					// and killed stays false, so each start attempt still checks running processes
					// by name.
					using ( var proc1 = Process.GetProcessById( pid ) ) {
						stillRunning = true;
						int idx = maxRetries;
						// The do-while with idx-- > 0 makes maxRetries + 1 waits. For example, 5
						// retries at 1000 ms each wait up to 6 seconds for the process to exit.
						do {
							if ( !( stillRunning = !proc1.WaitForExit( relaunchPauseInMs ) ) )
								break;
						} while ( idx-- > 0 );
						if ( stillRunning )
							_logger.LogError( $"PID {pid} nije završio rad ({maxRetries} intervala po {relaunchPauseInMs} ms) ! Killing process." );
						proc1.Kill();
						Thread.Sleep( relaunchPauseInMs );
						killed = true;
					}
				} catch ( Exception vexx ) {
					_logger.LogException( string.Empty, vexx );
				}
			}

			for ( int i = 0 ; i < maxRetries ; i++ ) {
				try {
					bool needWait = false;
					// After a kill the name check is skipped. Otherwise any running process whose
					// name equals the command without its extension makes this attempt wait.
					if ( !killed ) {
						string processName = Path.GetFileNameWithoutExtension( command );
						foreach ( Process proc in Process.GetProcesses() ) {
							if ( proc.ProcessName == processName ) {
								needWait = true;
								break;
							}
						}
					}
					if ( !needWait ) {
						_logger.LogInfo( "startam: " + qpath + " " + args );
						var proc2 = Process.Start( new ProcessStartInfo( qpath ) {
							Arguments = args,
							UseShellExecute = false,
							CreateNoWindow = true,
							WorkingDirectory = folder
						} );
						// A started process ends the loop. Otherwise the pause below runs and the
						// next attempt follows.
						if ( proc2.Id > 0 ) {
							_logger.LogInfo( $"pokrenut: {qpath} pid: {proc2.Id}" );
							break;
						}
					}
				} catch ( Exception exx ) {
					_logger.LogException( "", exx );
				}
				Thread.Sleep( relaunchPauseInMs );
			}
		}
	}
}
