/*
 * Rewrites .dl3 secret files in place, after first copying each one into a backup subfolder named
 * for the run. Run picks the mode: a non-blank Dl3File means only that file is processed;
 * otherwise every *.dl3 file directly inside Dl3Path is. Each file goes through the same order of
 * steps. It is copied to the backup folder, read with Dl3SecretsReader, and then written back to
 * the same path with Dl3SecretsWriter, so the backup exists before the original is overwritten.
 * Any failed step is logged and ends the run without throwing.
 */
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Security.Dl3;
using System;
using System.Globalization;
using System.IO;

namespace ElmeNex.CliChangeDl3
{
	/// <summary>
	/// Dl3RefreshManager.
	/// </summary>
	public class Dl3RefreshManager
	{
		/// <summary>
		/// Run returns void, so this logger is the only place where progress and failures are
		/// reported.
		/// </summary>
		private readonly ILogger _logger;

		/// <summary>
		/// The Dl3Path folder, if given.
		/// </summary>
		public string Dl3Path { get; private set; }

		/// <summary>
		/// The BackupDl3Path folder.
		/// </summary>
		public string BackupDl3Path { get; private set; }

		/// <summary>
		/// The Dl3File, if given.
		/// </summary>
		public string Dl3File { get; private set; }

		/// <summary>
		/// Create Dl3RefreshManager.
		/// </summary>
		public Dl3RefreshManager(string dl3Path, string backupDl3Path, string dl3File, ILogger logger)
		{
			// A null Dl3Path is stored as an empty string; BackupDl3Path and Dl3File are kept
			// exactly as passed, null included.
			Dl3Path = dl3Path ?? string.Empty;
			BackupDl3Path = backupDl3Path;
			Dl3File = dl3File;
			_logger = logger;
		}

		/// <summary>
		/// Run.
		/// </summary>
		public void Run()
		{
			// A null, empty or whitespace-only Dl3File selects folder mode, and Dl3Path is only
			// consulted in that mode.
			if (string.IsNullOrWhiteSpace(Dl3File))
			{
				RefreshDl3InFolder();
				return;
			}
			RefreshDl3File();
		}

		private void RefreshDl3File()
		{
			string location = $"{nameof(Dl3RefreshManager)}.{nameof(RefreshDl3File)}";

			// If backup folder not exists just create.
			string refreshedTime = DateTime.UtcNow.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
			// The subfolder name is the current UTC time in yyyyMMdd_HHmmss form, so backups from
			// separate runs land in separate folders.
			string todayBackupDl3Folder = Path.Combine(BackupDl3Path, refreshedTime);
			Result fr = FsUtil.EnsureFolder(todayBackupDl3Folder);
			if (fr.Failure)
			{
				_logger.LogError(fr.Error);
				return;
			}

			// Create backup.
			string dl3FileName = Path.GetFileName(Dl3File);
			string sourceDl3File = Dl3File;
			string destDl3File = Path.Combine(todayBackupDl3Folder, dl3FileName);
			// The copy must succeed before the source is touched; on failure the method returns
			// and the original file is left unchanged.
			fr = FsUtil.FileCopy(sourceDl3File, destDl3File);
			if (fr.Failure)
			{
				_logger.LogError(fr.Error);
				return;
			}
			_logger.LogInfo($"{location} napravljen backup {destDl3File}");

			// Read content of dl3 file.
			Result<Dl3Secrets> dssr = new Dl3SecretsReader(_logger).Read(sourceDl3File);
			if (dssr.Failure)
			{
				_logger.LogError(dssr.Error);
				return;
			}

			// Write refreshed file...
			Result dsswr = Dl3SecretsWriter.WriteTo(sourceDl3File, dssr.Value);
			if (dsswr.Failure)
			{
				_logger.LogError(dsswr.Error);
				return;
			}

			_logger.LogInfo($"{location} napravljena nova {sourceDl3File}");
		}

		private void RefreshDl3InFolder()
		{
			string location = $"{nameof(Dl3RefreshManager)}.{nameof(RefreshDl3InFolder)}";
			if (!DirectoryEx.Exists(Dl3Path))
			{
				_logger.LogError($"{location} Dl3Path na postoji.");
				return;
			}

			string dl3Pattern = "*.dl3";
			// Only the top level of Dl3Path is searched, so .dl3 files in subfolders are not
			// refreshed.
			string[] dl3Files = DirectoryEx.GetFiles(Dl3Path, dl3Pattern, SearchOption.TopDirectoryOnly);
			if (dl3Files.Length == 0)
			{
				_logger.LogError($"{location} nema {dl3Pattern} datoteka u folderu '{Dl3Path}'");
				return;
			}

			// If backup folder not exists just create.
			string refreshedTime = DateTime.UtcNow.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
			string todayBackupDl3Folder = Path.Combine(BackupDl3Path, refreshedTime);
			Result fr = FsUtil.EnsureFolder(todayBackupDl3Folder);
			if (fr.Failure)
			{
				_logger.LogError(fr.Error);
				return;
			}

			// A single reader instance is reused for every file in the folder.
			Dl3SecretsReader dssr = new Dl3SecretsReader(_logger);
			foreach (string dl3FilePath in dl3Files)
			{
				// Create backup.
				string dl3FileName = Path.GetFileName(dl3FilePath);
				string sourceDl3File = Path.Combine(Dl3Path, dl3FileName);
				string destDl3File = Path.Combine(todayBackupDl3Folder, dl3FileName);
				// A failure on any file stops the whole loop: earlier files are already rewritten,
				// while later ones are neither backed up nor rewritten.
				fr = FsUtil.FileCopy(sourceDl3File, destDl3File);
				if (fr.Failure)
				{
					_logger.LogError(fr.Error);
					return;
				}
				_logger.LogInfo($"{location} napravljen backup {destDl3File}");

				// Read content of dl3 file.
				Result<Dl3Secrets> ds = dssr.Read(sourceDl3File);
				if (ds.Failure)
				{
					_logger.LogError(ds.Error);
					return;
				}

				// Write refreshed file...
				Result dsw = Dl3SecretsWriter.WriteTo(sourceDl3File, ds.Value);
				if (dsw.Failure)
				{
					_logger.LogError(dsw.Error);
					return;
				}
				_logger.LogInfo($"{location} napravljena {sourceDl3File}");
			}
		}
	}
}
