using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;

using Pelneto.Core.Validators;
using Pelneto.Exceptions;
using Pelneto.Extensions;

namespace Pelneto.FileSystem
{
	public static class Sieve
	{
		#region extract "valid" file names

		/// <summary>
		/// Applies only the exclude rule; every name counts as included.
		/// </summary>
		public static ReadOnlyCollection<string> GetValidFileNames(string[] fileNames, IValidator excludeFileNames)
		{
			return GetValidFileNames(fileNames, null, excludeFileNames);
		}

		/// <summary>
		/// Get valid filenames from an array with all files.
		/// </summary>
		/// <param name="fileNames">File names to sieve</param>
		/// <param name="includeFileNames">If not <c>null</c> then include only file names which match any of the file name pattern. Otherwise all files will be included.</param>
		/// <param name="excludeFileNames">If not <c>null</c> then exclude file names which match any of the file name pattern. Otherwise no files will be excluded.</param>
		public static ReadOnlyCollection<string> GetValidFileNames(string[] fileNames, IValidator includeFileNames, IValidator excludeFileNames)
		{
			Preconditions.CheckNotNull(fileNames, "fileNames");

			var fileCount = fileNames.GetLength(0);

			List<string> includedFiles;
			if (includeFileNames != null)
			{
				includedFiles = new List<string>();
				for (int index = 0; index < fileCount; index++)
				{
					string currentFileName = fileNames[index].ToLowerInvariant().Replace('\\', '/');

					if (includeFileNames.IsValid(currentFileName))
					{
					   includedFiles.Add(fileNames[index]);
					}
				}
				// The exclude pass below walks includedFiles, so the count must follow that list.
				fileCount = includedFiles.Count;
			}
			else
			{
				includedFiles = new List<string>(fileCount);
				for (int index = 0; index < fileCount; index++)
				{
					includedFiles.Add(fileNames[index]);
				}
			}

			List<string> validFiles;
			if (excludeFileNames != null)
			{
				validFiles = new List<string>();
				for (int index = 0; index < fileCount; index++)
				{
					string currentFileName = includedFiles[index].ToLowerInvariant().Replace('\\', '/');

					if (excludeFileNames.IsValid(currentFileName) == false)
					{
						validFiles.Add(includedFiles[index]);
					}
				}
			}
			else
			{
				validFiles = includedFiles;
			}

			return validFiles.AsReadOnly();
		}

		public static ReadOnlyCollection<IDirectoryEntry> GetValidFileInfo(IDirectoryEntry[] files, IValidator excludeFileNames)
		{
			return GetValidFileInfo(files, null, excludeFileNames);
		}

		/// <summary>
		/// Unlike GetValidFileNames, this matches only the lowercased file name and ignores the
		/// folder part of the path.
		/// </summary>
		public static ReadOnlyCollection<IDirectoryEntry> GetValidFileInfo(IDirectoryEntry[] files, IValidator includeFileNames, IValidator excludeFileNames)
		{
			Preconditions.CheckNotNull(files, nameof(files));

			var fileCount = files.GetLength(0);

			List<IDirectoryEntry> includedFiles;
			if (includeFileNames != null)
			{
				includedFiles = new List<IDirectoryEntry>();
				for (int index = 0; index < fileCount; index++)
				{
					string currentFileName = Path.GetFileName(files[index].FullName).ToLowerInvariant();

					if (includeFileNames.IsValid(currentFileName))
					{
						includedFiles.Add(files[index]);
					}
				}
				fileCount = includedFiles.Count;
			}
			else
			{
				includedFiles = new List<IDirectoryEntry>(fileCount);
				for (int index = 0; index < fileCount; index++)
				{
					includedFiles.Add(files[index]);
				}
			}

			List<IDirectoryEntry> validFiles;
			if (excludeFileNames != null)
			{
				validFiles = new List<IDirectoryEntry>();
				for (int index = 0; index < fileCount; index++)
				{
					string currentFileName = Path.GetFileName(includedFiles[index].FullName).ToLowerInvariant();

					if (excludeFileNames.IsValid(currentFileName) == false)
					{
						validFiles.Add(includedFiles[index]);
					}
				}
			}
			else
			{
				validFiles = includedFiles;
			}

			return validFiles.AsReadOnly();
		}

		public static ReadOnlyCollection<FileInfo> GetValidFileInfos(FileInfo[] files, IValidator excludeFileNames)
		{
			return GetValidFileInfos(files, null, excludeFileNames);
		}

		/// <summary>
		/// Get valid file infos from an array with all file infos.
		/// </summary>
		/// <param name="files">File infos to sieve</param>
		/// <param name="includeFileNames">If not <c>null</c> then include only file names which match any of the file name pattern. Otherwise all files will be included.</param>
		/// <param name="excludeFileNames">If not <c>null</c> then exclude file names which match any of the file name pattern. Otherwise no files will be excluded.</param>
		public static ReadOnlyCollection<FileInfo> GetValidFileInfos(FileInfo[] files, IValidator includeFileNames, IValidator excludeFileNames)
		{
			Preconditions.CheckNotNull(files, nameof(files));

			var fileCount = files.GetLength(0);

			List<FileInfo> includedFiles;
			if (includeFileNames != null)
			{
				includedFiles = new List<FileInfo>();
				for (int index = 0; index < fileCount; index++)
				{
					string currentFileName = Path.GetFileName(files[index].FullName).ToLowerInvariant();

					if (includeFileNames.IsValid(currentFileName))
					{
						includedFiles.Add(files[index]);
					}
				}
				fileCount = includedFiles.Count;
			}
			else
			{
				includedFiles = new List<FileInfo>(fileCount);
				for (int index = 0; index < fileCount; index++)
				{
					includedFiles.Add(files[index]);
				}
			}

			List<FileInfo> validFiles;
			if (excludeFileNames != null)
			{
				validFiles = new List<FileInfo>();
				for (int index = 0; index < fileCount; index++)
				{
					string currentFileName = Path.GetFileName(includedFiles[index].FullName).ToLowerInvariant();

					if (excludeFileNames.IsValid(currentFileName) == false)
					{
						validFiles.Add(includedFiles[index]);
					}
				}
			}
			else
			{
				validFiles = includedFiles;
			}

			return validFiles.AsReadOnly();
		}
		#endregion

		#region extract different file names

		/// <summary>
		/// Get list which shows which files are different, based on hashes of file content which should be already calculated.
		/// </summary>
		/// <remarks>
		/// If file is in the source folder but not in the destination folder,
		/// then it is different, even if different extensions would be
		/// excluded.
		/// </remarks>
		/// <param name="sourceFileHashes">Hashes of all files in the source directory.</param>
		/// <param name="destinationFileHashes">Hashes of all files in the destination directory.</param>
		/// <param name="fileNames">File names (which should be all valid, only could be different).</param>
		public static ReadOnlyCollection<string> GetDiff(Dictionary<string, string> sourceFileHashes, Dictionary<string, string> destinationFileHashes, ReadOnlyCollection<string> fileNames)
		{
			Preconditions.CheckNotNull(sourceFileHashes, nameof(sourceFileHashes));
			Preconditions.CheckNotNull(destinationFileHashes, nameof(destinationFileHashes));
			Preconditions.CheckNotNull(fileNames, nameof(fileNames));

			List<string> sourceExclusive = new List<string>();
			foreach (var file in fileNames)
			{
				var fileNameWithExtension = Path.GetFileName(file).ToLowerInvariant();
				if (sourceFileHashes.TryGetValue(fileNameWithExtension, out var sourceFileHash) &&
					destinationFileHashes.TryGetValue(fileNameWithExtension, out var destinationFileHash) &&
					!string.IsNullOrWhiteSpace(sourceFileHash) && !string.IsNullOrWhiteSpace(destinationFileHash))
				{
					if (sourceFileHash != destinationFileHash)
					{
						// different hashes => this is different file
						// sa ovim ide i update na destination
						sourceExclusive.Add(file);
					}
				}
				else
				{
					// manca hash => ovaj ima / nema na drugoj ili hash nije izračunat
					sourceExclusive.Add(file);
				}
			}

			return sourceExclusive.AsReadOnly();
		}

		/// <summary>
		/// Get list which shows which files are different, based on hashes of file content which should be already calculated.
		/// </summary>
		/// <remarks>
		/// If file is in the source folder but not in the destination folder,
		/// then it is different, even if different extensions would be
		/// excluded.
		/// </remarks>
		/// <param name="sourceFileHashes">Hashes of all files in the source directory.</param>
		/// <param name="destinationFileHashes">Hashes of all files in the destination directory.</param>
		/// <param name="sources">File names (which should be all valid, only could be different).</param>
		public static ReadOnlyCollection<string> GetDiff(Dictionary<string, string> sourceFileHashes, Dictionary<string, string> destinationFileHashes, ReadOnlyCollection<FileInfo> sources)
		{
			Preconditions.CheckNotNull(sources, nameof(sources));

			List<string> sourceFileNames = new List<string>(sources.Count);
			foreach (var source in sources)
			{
				sourceFileNames.Add(source.FullName);
			}

			return GetDiff(sourceFileHashes, destinationFileHashes, sourceFileNames.AsReadOnly());
		}

		#endregion
	}
}
