/*
 * Empties the data directory at start-up, first deleting each top-level subdirectory with its
 * contents, then each top-level file, and logging how many deletions succeeded and failed in each
 * phase. Each entry has its own try, so one item that cannot be deleted is logged and the loop
 * moves on. Failing to list the directory only skips that phase.
 */
using Pelneto.FileSystem;
using Pelneto.Log;
using System;
using System.IO;


namespace SolteVex.FileSystem
{
	/// <summary>
	/// Služi za brisanje privremenih i eventualnih stalnih datoteka i direktorija pri startu SolteVexa
	/// </summary>
	public class StorageCleaner : IStorageCleaner
	{
		private readonly string _dataPath;
		private readonly ILogger _logger;
		public StorageCleaner(string dataPath, ILogger logger)
		{
			_dataPath = dataPath;
			_logger = logger;
		}
		/// <summary>
		/// Prvo brišu se svi direktoriji u DataPathu, a zatim sve datoteke u DataPathu.
		/// </summary>
		public void Run()
		{
			var method = $"StorageCleaner.Run";
			#region Folders

			// Catches failures to enumerate the data path itself, such as a missing directory; the
			// files phase below still runs.
			try
			{
				int okCount = 0;
				int errorCount = 0;
				foreach (var dir in DirectoryEx.EnumerateDirectories(_dataPath, "*", SearchOption.TopDirectoryOnly))
				{
					try
					{
						// The true argument makes the delete recursive, so nested files and
						// folders go with each top-level directory.
						DirectoryEx.Delete(dir, true);
						okCount++;
						_logger.LogDebug($"{method} obrisan {dir}");
					}
					catch (Exception)
					{
						errorCount++;
						_logger.LogError($"{method} ne mogu obrisati {dir}");
					}
				}
				_logger.LogInfo($"{method} folders deleted={okCount}, errors={errorCount}");
			}
			catch (Exception)
			{

				_logger.LogError($"{method} ne mogu dobiti spisak subfoldera u {_dataPath}");
			}
			#endregion Folders
			#region Files
			// Runs after the folder phase, so only files lying directly in the data path are left
			// to remove.
			try
			{
				int okCount = 0;
				int errorCount = 0;
				foreach (var file in DirectoryEx.EnumerateFiles(_dataPath, "*", SearchOption.TopDirectoryOnly))
				{
					try
					{
						FileEx.Delete(file);
						okCount++;
						_logger.LogDebug($"{method} obrisan {file}");
					}
					catch (Exception)
					{
						errorCount++;
						_logger.LogError($"{method} ne mogu obrisati {file}");
					}
				}
				_logger.LogInfo($"{method} files deleted={okCount}, errors={errorCount}");
			}
			catch (Exception)
			{
				_logger.LogError($"{method} ne mogu dobiti spisak datoteka u {_dataPath}");
			}
			#endregion Files
			return;
		}
	}
}
