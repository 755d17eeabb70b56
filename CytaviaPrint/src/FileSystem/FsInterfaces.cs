/*
 * Declares the contracts for a runnable, disposable file-system controller and for a cleaner that
 * deletes old files from one or several folders, given a retention span, an optional count of
 * documents to keep and optional file patterns.
 */
using System;
using System.Collections.Generic;

namespace CytaviaPrint.FileSystem
{
    public interface IFsController : IDisposable
    {
        void Run();
        void StopFsController();
    }

    public interface IFsCleaner
    {
        void DeleteOldFiles(string inFolder, TimeSpan keepFilesFor, int documentsToKeep = 0, List<string> filePatterns = null);
        void DeleteOldFiles(List<string> inFolders, TimeSpan keepFilesFor, int documentsToKeep = 0, List<string> filePatterns = null);
        void DeleteFileIf(Dictionary<string, DateTime> deleteCandidates, string inFolder, TimeSpan keepFilesFor, int documentsToKeep, List<string> filePatterns);
    }
}
