using System;
using Pelneto.Log;
using Pelneto.FileSystem;
using System.IO;

namespace Pelneto.Core {
	/// <summary>If is there previous version that has no dir AND is NOT disabled via disabled file in program programVersion like ~\simplo1\5.6.6659.33918 disabled file = ~\simplo1\5.6.6659.33918\.disabled </summary>
	public class LastRunnableLocalVersionFinder : ILastRunnableLocalVersionFinder {
		readonly ILogger _logger;

		public LastRunnableLocalVersionFinder( ILogger logger ) {
			_logger = logger;
		}

		/// <summary>
		/// Goes through versions from newest to oldest and returns the first folder name that
		/// exists and has no ".disabled" file. Returns "" if there is none or on any error.
		/// </summary>
		public string Find( string programFolderName, string programName = "" ) {
			string fnc = "LastRunnableLocalVersionFinder.Find " + programFolderName;
			try {
				ProgramVersions programVersions = new ProgramVersions( programFolderName, programName );
				var verlist = programVersions.GetLastVersions( -1, "" );
				// The list is iterated from its end, so its last entry is tried first.
				for ( int v = verlist.Count - 1 ; v >= 0 ; v-- ) {
					string versionDir = verlist[v].ToString();
					var expandedVersionDir = ProgramVersions.OldVersionWorkaround( programFolderName, versionDir );
					if ( string.IsNullOrWhiteSpace( expandedVersionDir ) ) {
						_logger.LogError( fnc + ": ne postoji '" + versionDir + "' u '" + programFolderName + "'" );
						continue;
					}
					versionDir = Path.GetFileName( expandedVersionDir );
					// check if program is disabled - in case of problems or what... Anyway the next version is executed (this means that version with higher build x3 remains disabled)
					string pathDisabled = Path.Combine( expandedVersionDir, ".disabled" );
					// A disabled version is skipped, so an older version runs until the marker
					// file is removed.
					if ( FileEx.Exists( pathDisabled ) ) {
						_logger.LogDebug( fnc + ": postoji '" + pathDisabled + "', ignoriram." );
						continue;
					}
					return versionDir;
				}
			} catch ( Exception exx ) {
				_logger.LogException( fnc, exx );
			}
			return string.Empty;
		}
	}

	/// <summary>If is there previous version that has no dir AND is NOT disabled via disabled file in program programVersion like ~\simplo1\2022.12.03 disabled file = ~\simplo1\2022.12.03\.disabled </summary>
	public class LastRunnableLocalCalVerFinder : ILastRunnableLocalVersionFinder {
		readonly ILogger _logger;

		public LastRunnableLocalCalVerFinder( ILogger logger ) {
			_logger = logger;
		}

		/// <summary>
		/// The calendar-version twin of LastRunnableLocalVersionFinder, with the same newest-first
		/// order, the same ".disabled" skip, and "" when nothing is found.
		/// </summary>
		public string Find( string programFolderName, string programName = "" ) {
			string fnc = "LastRunnableLocalCalVerFinder.Find " + programFolderName;
			try {
				ProgramCalVers programVersions = new ProgramCalVers( programFolderName, programName );
				
				var verlist = programVersions.GetLastVersions( -1, "" );
				for ( int v = verlist.Count - 1 ; v >= 0 ; v-- ) {
					string versionDir = verlist[ v ].ToString();
					var expandedVersionDir = ProgramCalVers.OldVersionWorkaround( programFolderName, versionDir );
					if ( string.IsNullOrWhiteSpace( expandedVersionDir ) ) {
						_logger.LogError( fnc + ": ne postoji '" + versionDir + "' u '" + programFolderName + "'" );
						continue;
					}
					// Only the folder name is returned. Callers combine it with programFolderName
					// themselves.
					versionDir = Path.GetFileName( expandedVersionDir );
					// check if program is disabled - in case of problems or what... Anyway the next version is executed (this means that version with higher build x3 remains disabled)
					string pathDisabled = Path.Combine( expandedVersionDir, ".disabled" );
					if ( FileEx.Exists( pathDisabled ) ) {
						_logger.LogDebug( fnc + ": postoji '" + pathDisabled + "', ignoriram." );
						continue;
					}
					return versionDir;
				}
			} catch ( Exception exx ) {
				_logger.LogException( fnc, exx );
			}
			return string.Empty;
		}
	}
}
