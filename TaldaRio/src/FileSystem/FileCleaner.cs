/*
 * Deletes files older than a keep-for interval, and zero-length files, beneath the given folders,
 * then removes subfolders left empty. DeleteOldFiles turns the interval into a UTC cutoff and
 * passes each folder to DeleteOldRecursive. A true result from DeleteOldRecursive tells the parent
 * that nothing remains below and that the folder may go. The folders passed in are kept.
 */
using System;
using System.Collections.Generic;
using Pelneto.Core.Types;
using Pelneto.FileSystem;
using Pelneto.Log;

namespace TaldaRio.FileSystem
{
    public class FileCleaner
    {
        readonly ILogger _logger;

        public FileCleaner(ILogger logger)
        {
            _logger = logger;
        }

        public void DeleteOldFiles(string keepFilesFor, string inFolder) => DeleteOldFiles(keepFilesFor, new List<string> { inFolder });
        /// <summary>
        /// A null or unparseable interval leaves the cutoff at DateTime.MinValue and nothing is
        /// deleted; a seven-day span gives the current UTC time minus seven days.
        /// </summary>
        public void DeleteOldFiles(string keepFilesFor, List<string> inFolders)
        {
            if (keepFilesFor == null)
            {
                return;
            }
            DateTime delFilesOlderThan = DateTime.MinValue;
            if (TimeInterval.TryParse(keepFilesFor, out TimeSpan ti))
            {
                delFilesOlderThan = DateTime.UtcNow - ti;
            }
            if (delFilesOlderThan == DateTime.MinValue)
            {
                return;
            }

            foreach (string folder in inFolders)
            {
                DeleteOldRecursive(delFilesOlderThan, folder, false);
            }
        }

        private bool DeleteOldRecursive(DateTime delFilesOlderThan, string folder, bool deleteTopLevelFolder)
        {
            try
            {
                bool topLevelEmpty = true;
                FileSystemFolder fsf = new FileSystemFolder(folder);
                foreach (System.IO.FileInfo fi in fsf.Files(true))
                {
                    if (fi.LastWriteTimeUtc < delFilesOlderThan || fi.Length == 0)
                    {
                        FileSystemWrapper.FileDelete(fi.FullName, false);
                    }
                    else
                    {
                        topLevelEmpty = false;
                    }
                }
                foreach (string subFolder in fsf.SubDirs(true))
                {
                    // The recursive call comes first so && never skips it; every subfolder is
                    // cleaned even after topLevelEmpty has turned false.
                    topLevelEmpty = DeleteOldRecursive(delFilesOlderThan, subFolder, true) && topLevelEmpty;
                }
                if (topLevelEmpty && deleteTopLevelFolder)
                {
                    topLevelEmpty = FileSystemWrapper.DirectoryDelete(folder, false).Success;
                }

                return topLevelEmpty;
            }
            catch (Exception e)
            {
                // A failure is reported as false, so every folder above this one survives.
                _logger.LogException($"FileCleaner.DeleteOldRecursive({delFilesOlderThan}, folder={folder}, deleteTopLevelFolder={deleteTopLevelFolder})", e);
                return false;
            }
        }
    }
}
