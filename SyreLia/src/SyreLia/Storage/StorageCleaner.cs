/*
 * Deletes files with a given ending from one folder, in one of three modes chosen by maxFiles.
 * Negative does nothing, zero deletes every match, and a positive value trims the folder down to
 * that many files. Deletions go through FileSystemWrapper, and the outcome of each is logged
 * through the required logger.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Pelneto;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Log;

namespace SyreLia.Storage
{
    public static class StorageCleaner
    {
        /// <summary>
        /// The logger is checked before the early returns, so a null logger throws even when
        /// nothing would be deleted.
        /// </summary>
        public static void CleanFolder(string folder, string extension, ILogger logger, int maxFiles = 0)
        {
            Preconditions.CheckNotNull(logger, nameof(logger));

            if (maxFiles < 0)
                return;

            var dirList = FsUtil.GetFilesEndingWith(folder, extension);
            // An empty match list ends the call before any log prefix is built.
            if (dirList.Count < 1)
                return;

            var logEntry = nameof(StorageCleaner) + "." + nameof(CleanFolder);

            if (maxFiles > 0)
            {
                // Example: seven matching files and maxFiles 5 give removeCount 2. Five or fewer
                // files give zero or less, and nothing is deleted.
                var removeCount = dirList.Count - maxFiles;
                if (removeCount > 0)
                {
                    var lst = new List<string>(dirList.Count);
                    foreach (var entry in dirList)
                        lst.Add(entry.Name);

                    // Names are sorted with the default string comparer, and the first removeCount
                    // entries in that order are deleted, so which files survive depends only on
                    // how their names sort.
                    lst.Sort();
                    for (int i = 0; i < removeCount; i++)
                    {
                        // The path is rebuilt from the folder argument and the bare name, not from
                        // the entry's full name.
                        string f = Path.Combine(folder, lst[i]);
                        var rv = FileSystemWrapper.FileDelete(f);
                        if (rv.Success)
                            logger.LogInfo(logEntry + " obrisana datoteka " + f);
                        else
                            logger.LogInfo(logEntry + " ne mogu obrisati " + f);
                    }
                }
            }
            else
            {
                // svako logiraj pod error
                foreach (var entry in dirList)
                {
                    // In this branch only failures are logged, at error level; successful
                    // deletions are silent.
                    var rv = FileSystemWrapper.FileDelete(entry.FullName);
                    if (rv.Failure)
                        logger.LogError(logEntry + " ne mogu obrisati " + entry.FullName);
                }
            }
        }
    }
}
