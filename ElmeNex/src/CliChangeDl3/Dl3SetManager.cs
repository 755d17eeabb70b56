/*
 * Applies a set of key/value overrides to .dl3 secret files in place, after first copying each
 * file into a backup subfolder named for the run. Run selects either the single Dl3File or every
 * top-level *.dl3 file in Dl3Path. For each file the order is fixed: back it up, read it with
 * Dl3SecretsReader, overlay SetValues through MangleContent, then write the merged dictionary back
 * to the same path. The first failed step is logged and ends the run.
 */
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Security.Dl3;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ElmeNex.CliChangeDl3
{
	/// <summary>
	/// Dl3SetManager.
	/// </summary>
	public class Dl3SetManager
	{
		/// <summary>
		/// Every outcome is reported only through this logger, since Run returns nothing.
		/// </summary>
		private readonly ILogger _logger;

		/// <summary>
		/// The Dl3Path folder, if given.
		/// </summary>
		public string Dl3Path { get; }

		/// <summary>
		/// The BackupDl3Path folder.
		/// </summary>
		public string BackupDl3Path { get; }

		/// <summary>
		/// The Dl3File, if given.
		/// </summary>
		public string Dl3File { get; }

		/// <summary>
		/// SetValues Dictionary.
		/// </summary>
		public Dictionary<string, string> SetValues { get; }

		/// <summary>
		/// Create Dl3SetManager.
		/// </summary>
		public Dl3SetManager(string dl3Path, string backupDl3Path, string dl3File, Dictionary<string, string> setValues, ILogger logger)
		{
			Dl3Path = dl3Path ?? string.Empty;
			BackupDl3Path = backupDl3Path;
			Dl3File = dl3File;
			// The caller's dictionary is stored as-is and is applied to each file that gets
			// processed.
			SetValues = setValues;
			_logger = logger;
		}

		/// <summary>
		/// Run.
		/// </summary>
		public void Run()
		{
			// A blank Dl3File selects folder mode; otherwise only Dl3File is changed and Dl3Path
			// is ignored.
			if (string.IsNullOrWhiteSpace(Dl3File))
			{
				SetValuesInDl3Folder();
				return;
			}
			SetValuesInDl3File();
		}

		private void SetValuesInDl3File()
		{
			string location = $"{nameof(Dl3SetManager)}.{nameof(SetValuesInDl3File)}";

			// If backup folder not exists just create.
			string refreshedTime = DateTime.UtcNow.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
			string todayBackupDl3Folder = Path.Combine(BackupDl3Path, refreshedTime);
			// The backup subfolder is named from the current UTC time in yyyyMMdd_HHmmss form and
			// is created before any file is copied.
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
			// The source file is overwritten only after this copy succeeds, so a failed backup
			// leaves the original unchanged.
			fr = FsUtil.FileCopy(sourceDl3File, destDl3File);
			if (fr.Failure)
			{
				_logger.LogError(fr.Error);
				return;
			}
			_logger.LogInfo($"{location} napravljen backup {destDl3File}");

			// Read content of dl3 file.
			Result<Dl3Secrets> dssr = new Dl3SecretsReader(_logger).Read(sourceDl3File);
			// If the file cannot be read, nothing is written and the backup copy stays in place.
			if (dssr.Failure)
			{
				_logger.LogError(dssr.Error);
				return;
			}

			// Mangle.
			Dictionary<string, string> dssContent = MangleContent(dssr.Value);

			// Write new file...
			Result dsswr = Dl3SecretsWriter.WriteTo(sourceDl3File, dssContent);
			// The merged dictionary, not the original secrets object, is what gets written back
			// over the source file.
			if (dsswr.Failure)
			{
				_logger.LogError(dsswr.Error);
				return;
			}

			_logger.LogInfo($"{location} napravljena {sourceDl3File}");
		}

		private void SetValuesInDl3Folder()
		{
			string location = $"{nameof(Dl3SetManager)}.{nameof(SetValuesInDl3Folder)}";
			if (!DirectoryEx.Exists(Dl3Path))
			{
				_logger.LogError($"{location} Dl3Path na postoji.");
				return;
			}

			string dl3Pattern = "*.dl3";
			// Only .dl3 files directly inside Dl3Path are matched; subfolders are skipped.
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

			Dl3SecretsReader dssr = new Dl3SecretsReader(_logger);
			foreach (string dl3FilePath in dl3Files)
			{
				// Create backup.
				string dl3FileName = Path.GetFileName(dl3FilePath);
				string sourceDl3File = Path.Combine(Dl3Path, dl3FileName);
				string destDl3File = Path.Combine(todayBackupDl3Folder, dl3FileName);
				// A failure on any file ends the loop, leaving earlier files changed and later
				// files without a backup or changes.
				fr = FsUtil.FileCopy(sourceDl3File, destDl3File);
				if (fr.Failure)
				{
					_logger.LogError(fr.Error);
					return;
				}
				_logger.LogInfo($"{location} napravljen backup {destDl3File}");

				// Read content of dl3 file.
				Result<Dl3Secrets> dssr2 = dssr.Read(sourceDl3File);
				if (dssr2.Failure)
				{
					_logger.LogError(dssr2.Error);
					return;
				}

				// Mangle.
				Dictionary<string, string> dssContent = MangleContent(dssr2.Value);

				// Write new file...
				Result dsswr = Dl3SecretsWriter.WriteTo(sourceDl3File, dssContent);
				if (dsswr.Failure)
				{
					_logger.LogError(dsswr.Error);
					return;
				}
				_logger.LogInfo($"{location} napravljena nova {sourceDl3File}");
			}
		}

		/// <summary>
		/// Starts from the file's entries and applies every SetValues pair on top. Keys already
		/// present get the new value, unknown keys are added, and all other entries are kept. For
		/// example, file {a:1, b:2} with SetValues {b:9, c:3} gives {a:1, b:9, c:3}.
		/// </summary>
		private Dictionary<string, string> MangleContent(Dl3Secrets content)
		{
			Dictionary<string, string> result = content.AsDictionary();
			foreach (KeyValuePair<string, string> kvp in SetValues)
			{
				// The indexer is used instead of Add, so a key that already exists in the file is
				// overwritten rather than causing an exception.
				result[kvp.Key] = kvp.Value;
			}
			return result;
		}
	}
}
