using System;
using System.IO;
using System.Threading;
using Pelneto.Extensions;

namespace Pelneto.Core {
	public static class ProcessWrapper {
		/// <summary>
		/// Names are compared ignoring case and ".exe". A graceful close is tried first, then Kill.
		/// Only the first matching process is handled. Returns true when no process matches.
		/// </summary>
		public static bool KillProcess( string processName ) {
			Preconditions.CheckNotNull( processName, nameof( processName ) );

			processName = processName.ToUpperInvariant();
			if ( processName.EndsWith( ".EXE", StringComparison.Ordinal ) ) {
				processName = processName.Substring( 0, processName.Length - 4 );
			}

			foreach ( var process in System.Diagnostics.Process.GetProcesses() ) {
				if ( process.ProcessName.ToUpperInvariant() == processName ) {
					bool success = false;
					try {
						// CloseMainWindow only sends a close request. True means the message was
						// sent, not that the process has exited.
						success = process.CloseMainWindow();
					} catch ( PlatformNotSupportedException ) {
						// not supported on non windows platforms
					} catch ( InvalidOperationException ) {
						// process already stopped
					}

					Thread.Sleep( 10 );
					// Returns right after a successful close request, so the caller may see true
					// while the process is still shutting down.
					if ( success ) {
						return success;
					}

					try {
						process.Kill();
					} catch ( System.ComponentModel.Win32Exception ) {
					} catch ( NotSupportedException ) {
					} catch ( InvalidOperationException ) {
						// process already stopped
					}

					Thread.Sleep( 10 );
					// After the 10 ms pause, the process may not have exited yet, so false can
					// mean the process is still terminating.
					return process.HasExited;
				}
			}

			return true;    // proces nije ionako ni pokrenut
		}

		/// <summary>
		/// This is a prefix match, so "Cytavia" also matches "CytaviaPrint", "SolteVex" and so on.
		/// Processes that exit during enumeration are skipped.
		/// </summary>
		public static bool IsProcessRunning( string processName ) {
			Preconditions.CheckNotNull( processName, nameof( processName ) );

			processName = processName.ToUpperInvariant();
			if ( processName.EndsWith( ".EXE", StringComparison.Ordinal ) ) {
				processName = processName.Substring( 0, processName.Length - 4 );
			}

			foreach ( var process in System.Diagnostics.Process.GetProcesses() ) {
				try {
					if ( process.ProcessName.ToUpperInvariant().StartsWith( processName, StringComparison.InvariantCultureIgnoreCase )
						|| RunsProgram( process, processName ) ) {
						return true;
					}
				} catch ( InvalidOperationException ) {
				}
			}

			return false;
		}

		/// <summary>
		/// Under Mono a program runs as "mono Program.exe": the process is named after mono (or its
		/// main thread), and only its command line names the program. Windows does not get here.
		/// </summary>
		private static bool RunsProgram( System.Diagnostics.Process process, string processName ) {
			if ( Environment.OSVersion.Platform != PlatformID.Unix ) {
				return false;
			}

			try {
				foreach ( var arg in File.ReadAllText( $"/proc/{process.Id}/cmdline" ).Split( '\0' ) ) {
					var fileName = Path.GetFileName( arg ).ToUpperInvariant();
					if ( fileName.EndsWith( ".EXE", StringComparison.Ordinal ) && fileName.StartsWith( processName, StringComparison.Ordinal ) ) {
						return true;
					}
				}
			} catch ( IOException ) {
				// the process has ended
			} catch ( UnauthorizedAccessException ) {
			}

			return false;
		}

		public static bool StartProcess( string fullPath, string arguments = "" ) {
			var psi = new System.Diagnostics.ProcessStartInfo {
				FileName = fullPath,
				Arguments = arguments,
				RedirectStandardOutput = false,
				UseShellExecute = false,
				CreateNoWindow = true
			};

			try {
				var p = System.Diagnostics.Process.Start( psi );
				// Returns false if the process exits within 100 ms. A false result also covers
				// every start failure caught below.
				Thread.Sleep( 100 );    // just in case process exitted immediatly
				return !p.HasExited;
			} catch ( ObjectDisposedException ) {
				// Object has been disposed.
			} catch ( InvalidOperationException ) {
				// No file name was specified in the Process component's StartInfo.
				// -or-
				// The ProcessStartInfo.UseShellExecute member of the StartInfo property is true while ProcessStartInfo.RedirectStandardInput, ProcessStartInfo.RedirectStandardOutput, or ProcessStartInfo.RedirectStandardError is true.
			} catch ( ArgumentNullException ) {
				// The UseShellExecute property of the startInfo parameter is true and its FileName property is null. -or-The UseShellExecute property of the startInfo parameter is false and its FileName property is null.
			} catch ( System.ComponentModel.Win32Exception ) {
				// An error occurred when opening the associated file.
				// -or-
				// The sum of the length of the arguments and the length of the full path to the process exceeds 2079.
				// -The error message associated with this exception can be one of the following: The data area passed to a system call is too small; Access is denied; Or Not enough memory is available to complete this operation.
				// https://docs.microsoft.com/hr-hr/dotnet/api/system.diagnostics.process.start?view=net-6.0#System_Diagnostics_Process_Start_System_Diagnostics_ProcessStartInfo_
			} catch ( FileNotFoundException ) {
				// No file name was specified.
				// -or-
				// The file specified in the fileName parameter could not be found.
			}
			return false;
		}
	}
}
