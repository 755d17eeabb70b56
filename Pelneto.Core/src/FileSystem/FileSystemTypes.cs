/*
 * Declares shared file-system types: the shape and kind of a directory entry, a bit-flag set for
 * history-folder layout, and IFileSystemTransactionF, whose file and folder operations report
 * outcomes as a Result.
 */
using System;
using System.IO;
using Pelneto.FailureHandling;


namespace Pelneto.FileSystem
{
    public interface IDirectoryEntry
    {
        string Name { get; }
        string FullName { get; }
        long Length { get; }
        DirectoryEntryType EntryType { get; }
    }


    public enum DirectoryEntryType
    {
        Unknown,
        File,
        Directory
    }


    /// <summary>
    /// How DiskCleanerBase lays out the history folders a file is moved into.
    /// </summary>
    [Flags]
    public enum DestinationFolderCreateMethods
    {
        /// <summary>
        /// The values are bit flags and can be combined; for example, Yearly | Monthly is 3.
        /// </summary>
        None = 0,
        Yearly = 1,
        Monthly = 2,
        Daily = 4,
        /// <summary>
        /// ByYearMonth is only another name for Monthly (2), so the two cannot be told apart at run
        /// time.
        /// </summary>
        ByYearMonth = Monthly
    }


    public interface IFileSystemTransaction
    {
    }


    public interface IFileSystemTransactionF
    {
        Result FileCopy(string sourceFile, string destinationFile);
        Result FileCopy(string sourceFile, string destinationFile, string oldVersionFile);
        Result FileMove(string sourceFile, string destinationFile);
        /// <summary>
        /// failIfNotExists defaults to false for both the file and the folder delete.
        /// </summary>
        Result FileDelete(string fullPath, bool failIfNotExists = false);
        Result FilesDelete(FileSystemFolder fsf);
        Result DirectoryCreate(string dirName);
        Result DirectoryDelete(string fullPath, bool failIfNotExists = false);
        Result DirectoryMove(string source, string destination);
        Result DirectoryCopy(string source, string destination);
        /// <summary>
        /// By default a caller gets 20 retries, a retryTimeout of 500 and no logger.
        /// </summary>
        Result WaitReady(string fileName, int maxRetries = 20, int retryTimeout = 500, Pelneto.Log.ILogger logger = null);
    }
}
