/*
 * Housekeeping helpers that list, delete and archive files and folders, picked by wildcard, by
 * last-write time or by a date written into the name. Existence checks and listings go through
 * DirectoryEx. Each delete, create and move goes through FileSystemWrapper, whose Success or
 * Failure result is logged and not returned, so callers learn outcomes only from the logger. A
 * missing folder is logged at debug level and treated as nothing to do. The logger, DataPath and
 * HistoryRootFolder are fixed at construction; only MoveFilesToHistory writes below
 * HistoryRootFolder.
 */
using Pelneto.Core;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Pelneto.FileSystem
{
    public class DiskCleanerBase
    {
        public string MyFolder { get; }

        public string DataPath { get; }

        /// <summary>
        /// Built once in the constructor from DataPath, "history" and historySubfolder joined by
        /// Path.Combine. MoveFilesToHistory uses it as the root of the dated folders it creates.
        /// </summary>
        public string HistoryRootFolder { get; }

        #region Instance and Services

        protected ILogger Logger { get; }

        #endregion Instance and Services

        #region Constructor

        // Mora barem DataPath koji se koristi za HistoryRootFolder
        public DiskCleanerBase(ILogger logger, string dataPath, string myFolder, string historySubfolder)
        {
            this.Logger = logger;

            DataPath = dataPath;
            MyFolder = myFolder;
            // Path.Combine throws ArgumentNullException when dataPath or historySubfolder is null.
            // A rooted historySubfolder makes Path.Combine drop the parts before it.
            HistoryRootFolder = Path.Combine(DataPath, "history", historySubfolder);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Returns null when the folder does not exist and an empty list when it exists but nothing
        /// matches; the callers in this class stop on either. The enumeration is copied into a list
        /// so loops can index it and MoveFilesToHistory can sort it.
        /// </summary>
        public List<string> GetFiles(string folder, string fileSpecification = "*.*", bool topDirectoryOnly = true)
        {
            string op = $"DiskCleanerBase.GetFiles {folder} {fileSpecification}";

            if (!DirectoryEx.Exists(folder))
            {
                Logger.LogDebug($"{op} ne postoji {folder}");
                return null;
            }

            var searchOption = topDirectoryOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories;

            var retval = new List<string>();

            foreach (var file in DirectoryEx.EnumerateFiles(folder, fileSpecification, searchOption))
            {
                retval.Add(file);
            }

            return retval;
        }

        // Skida cijelo stablo. Nema logiku auto-skipping zadnjih N dana.
        public void SimpleDeleteFolderTree(string folder)
        {
            // Only the existence check, one DirectoryDelete call and a log line happen here. The
            // false argument reaches FileSystemWrapper unchanged, and the outcome goes to the
            // OnSuccess or OnFailure callback; the caller gets nothing back.
            string op = $"DiskCleanerBase.SimpleDeleteFolderTree {folder}";

            if (!DirectoryEx.Exists(folder))
            {
                Logger.LogDebug($"{op} ne postoji folder");
                return;
            }

            FileSystemWrapper
                .DirectoryDelete(folder, false)
                .OnSuccess(() =>
                {
                    Logger.LogInfo($"{op} obrisan {folder}");
                })
                .OnFailure(() =>
                {
                    Logger.LogError($"{op} ne mogu obrisati {folder}");
                });
        }

        /// <summary>
        /// Removes empty branches below rootFolder but never rootFolder itself. An immediate
        /// subfolder with no file anywhere beneath it is deleted in one call, and one that still
        /// holds files is searched by recursion. Example: root/a empty, root/b/c empty and
        /// root/b/d/x.txt: a is deleted at this level, then the call on b deletes c and keeps d.
        /// </summary>
        public void SimpleDeleteEmptyFoldersSubTree(string rootFolder)
        {
            string op = $"DiskCleanerBase.SimpleDeleteEmptyFoldersSubTree {rootFolder}";

            if (!DirectoryEx.Exists(rootFolder))
            {
                Logger.LogDebug($"{op} ne postoji folder {rootFolder}");
                return;
            }

            var subFolders = DirectoryEx.EnumerateDirectories(rootFolder);
            var deleted = 0;

            foreach (var subfolder in subFolders)
            {
                // Emptiness is decided by a recursive file search, so a subfolder holding only
                // empty folders counts as empty and goes to a single DirectoryDelete.
                var filesInSubdirectory = DirectoryEx.GetFiles(subfolder, "*.*", SearchOption.AllDirectories);

                if (filesInSubdirectory == null)
                {
                    // A null array is treated as unknown content, and the subfolder is left alone.
                    continue;
                }

                if (filesInSubdirectory.Length == 0)
                {
                    if (FileSystemWrapper.DirectoryDelete(subfolder, false).Success)
                    {
                        Logger.LogDebug($"{op} obrisan {subfolder}");
                        deleted++;
                    }
                    else
                    {
                        Logger.LogError($"{op} ne mogu obrisati {subfolder}");
                    }
                }
                else
                {
                    // Each recursive call keeps its own deleted counter and logs its own total, so
                    // counts are never summed across levels.
                    SimpleDeleteEmptyFoldersSubTree(subfolder);
                }
            }

            if (deleted > 0)
            {
                Logger.LogInfo($"{op} obrisano praznih foldera: {deleted}");
            }
        }

        /// <summary>
        /// Deletes matching files one by one, after two optional filters. A file whose bare name is
        /// in skipFiles is kept. When olderThan is given, a file whose LastWriteTimeUtc is strictly
        /// later is kept, so one written exactly at the cutoff is deleted. DateTime comparison
        /// ignores Kind, so olderThan is compared as if it were UTC.
        /// </summary>
        public void SimpleDeleteFiles(string folder, string fileSpecification = "*.*",
            bool topDirectoryOnly = true, DateTime? olderThan = null,
            List<string> skipFiles = null
        )
        {
            string op = $"DiskCleanerBase.SimpleDeleteFiles {folder} {fileSpecification}";

            List<string> files = GetFiles(folder, fileSpecification, topDirectoryOnly);

            if (files == null) return;

            if (files.Count < 1)
            {
                Logger.LogDebug($"{op} nema datoteka");
                return;
            }

            DateTime ignoreYoungerDateTime = DateTime.MinValue;

            if (olderThan != null)
            {
                ignoreYoungerDateTime = (DateTime)olderThan;
                op += " starije od " + DateTimeHelper.HumanIsoDateTime(ignoreYoungerDateTime);
            }

            int deleted = 0;

            for (int i = 0; i < files.Count; i++)
            {
                string file = files[i];

                if (skipFiles != null)
                {
                    string filename = Path.GetFileName(file);

                    // The match is on the file name alone, using the list's default case-sensitive
                    // equality. When subfolders are searched, a listed name is therefore skipped
                    // in every folder.
                    if (skipFiles.Contains(filename))
                    {
                        Logger.LogDebug($"{op} ignoriram {file} jer je na skipFiles popisu");
                        continue;
                    }
                }

                if (olderThan != null)
                {
                    var fi = new FileInfoEx(file);

                    if (fi.LastWriteTimeUtc > ignoreYoungerDateTime)
                    {
                        Logger.LogDebug($"{op} ignoriram {file}. Zadnja UTC izmjena={DateTimeHelper.HumanIsoDateTime(fi.LastWriteTimeUtc)}");
                        continue;
                    }
                }

                // A failed delete is logged and the loop goes on to the next file. Only successful
                // deletes count toward the total.
                if (!FileSystemWrapper.FileDelete(file, false).Success)
                {
                    Logger.LogError($"{op} ne mogu obrisati {file}");
                }
                else
                {
                    Logger.LogDebug($"{op} obrisana {file}");
                    deleted++;
                }
            }

            if (deleted > 0)
            {
                Logger.LogInfo($"{op} obrisano datoteka: {deleted}");
            }
        }

        // fileNameSuffix uz ekstenziju - filename.*
        // Backup file razmještava po history strukturi foldera na osnovu imena original datoteke
        public void MoveFilesToHistory(string sourcePath,
            string fileNamePrefix,
            string fileNameSuffix = "*",
            DateTime? olderThan = null,
            int skipLastFiles = 0,
            DestinationFolderCreateMethods destinationFolderCreateMethod = DestinationFolderCreateMethods.Monthly
        )
        {
            // The pattern is the prefix, any characters, a dot and the suffix. Prefix app with
            // suffix log gives app*.log, and the default suffix gives app*.*. Only sourcePath
            // itself is searched, because GetFiles runs with its default topDirectoryOnly.
            string searchPattern = fileNamePrefix + "*." + fileNameSuffix;
            string op = $"DiskCleanerBase.MoveFilesToHistory {searchPattern}";

            // Find all uniquePrefix files in sourcePath folder
            List<string> files = GetFiles(sourcePath, searchPattern);

            if (files == null) return;

            if (files.Count < 1)
            {
                Logger.LogDebug($"{op} ne postoje '{searchPattern}' datoteke u '{DataPath}'");
                return;
            }

            // With no more files than skipLastFiles, every file is one to keep, so nothing moves.
            if (files.Count <= skipLastFiles)
            {
                return;
            }

            DateTime ignoreYoungerDateTime = DateTime.MinValue;

            if (olderThan != null)
            {
                ignoreYoungerDateTime = (DateTime)olderThan;
                op += " starije od " + DateTimeHelper.HumanIsoDateTime(ignoreYoungerDateTime);
            }

            int moved = 0;
            // List.Sort uses the default culture-aware string comparer. Names that carry their
            // date digits right after the prefix therefore sort oldest first, which lets the loop
            // bound keep the newest ones.
            files.Sort(); // older first

            // The last skipLastFiles entries of the sorted list are never visited. Example: 5
            // files with skipLastFiles 2 visit indices 0 to 2 and leave the last two in place.
            // Files passed over by the age check below do not shift this window.
            for (int i = 0; i < files.Count - skipLastFiles; i++)
            {
                string file = files[i];

                if (olderThan != null)
                {
                    var fi = new FileInfoEx(file);

                    if (fi.LastWriteTimeUtc > ignoreYoungerDateTime)
                    {
                        Logger.LogDebug($"{op} ignoriram {file}. Zadnja UTC izmjena={DateTimeHelper.HumanIsoDateTime(fi.LastWriteTimeUtc)}");
                        continue;
                    }
                }

                // Determine destination folder
                string filename = Path.GetFileName(file);
                // The destination comes from the file name, not from file times, so the name must
                // hold the date digits MakeDestinationFolderName reads.
                string destinationFolder = MakeDestinationFolderName(HistoryRootFolder, filename, fileNamePrefix, destinationFolderCreateMethod);

                // The folder is created for every file, and a failure skips only that file.
                if (FileSystemWrapper.DirectoryCreate(destinationFolder).Failure)
                {
                    Logger.LogError($"{op} ne mogu napraviti {destinationFolder}");
                    continue;
                }

                string destinationPathFile = Path.Combine(destinationFolder, filename);

                // A failed move is logged and the file stays in sourcePath; moved counts successes
                // only.
                if (FileSystemWrapper.FileMove(file, destinationPathFile).Failure)
                {
                    Logger.LogError($"{op} ne mogu premjestiti {file} -> {destinationPathFile}");
                }
                else
                {
                    moved++;
                }
            }

            if (moved > 0)
            {
                Logger.LogInfo($"{op} iz {sourcePath} u {HistoryRootFolder} premješteno datoteka: {moved}");
            }
        }

        /// <summary>
        /// Turns ageTreshold into a strict less-than predicate, so a folder whose name date equals
        /// the threshold is kept.
        /// </summary>
        public void DeleteFoldersWhereBasenameStartsWithDateTime(
            string rootFolder,
            DateTime ageTreshold
        )
        {
            Func<DateTime, bool> matchCondition = delegate (DateTime folderDateTime)
            {
                return folderDateTime < ageTreshold;
            };

            Logger.LogDebug($"DeleteFoldersWhereBasenameStartsWithDateTime {rootFolder} starije od {DateTimeHelper.HumanIsoDateTime(ageTreshold)}");
            DeleteFoldersWhereBasenameStartsWithDateTime(rootFolder, matchCondition);
        }

        /// <summary>
        /// Looks only at immediate subfolders, with no recursion.
        /// DirectoryEntryHelper.GetDateTimeStartWith reads a date from the start of each subfolder
        /// name. A name yielding no date is skipped with a debug message, and one whose date passes
        /// the predicate goes to a single DirectoryDelete.
        /// </summary>
        private void DeleteFoldersWhereBasenameStartsWithDateTime(
            string rootFolder,
            Func<DateTime, bool> predicate
        )
        {
            string op = $"DiskCleanerBase.DeleteFoldersWhereBasenameStartsWithDateTime {rootFolder}";
            if (!DirectoryEx.Exists(rootFolder))
            {
                Logger.LogDebug($"{op} ne postoji folder {rootFolder}");
                return;
            }

            // Get all subdirectories
            var subFolders = DirectoryEx.EnumerateDirectories(rootFolder);
            var deleted = 0;

            foreach (var subfolder in subFolders)
            {
                var dtRes = DirectoryEntryHelper.GetDateTimeStartWith(subfolder);

                if (dtRes.Failure)
                {
                    Logger.LogDebug($"{op} ignoriram: {dtRes.Error}");
                    continue;
                }

                var folderDateTime = dtRes.Value;

                if (!predicate.Invoke(folderDateTime))
                {
                    Logger.LogDebug($"{op} ignoriram {subfolder}");
                    continue;
                }

                if (!FileSystemWrapper.DirectoryDelete(subfolder, false).Success)
                {
                    Logger.LogError($"{op} ne mogu obrisati {subfolder}");
                }
                else
                {
                    Logger.LogDebug($"{op} obrisan {subfolder}");
                    deleted++;
                }
            }

            if (deleted > 0)
            {
                Logger.LogInfo($"{op} obrisano praznih foldera: {deleted}");
            }
        }

        /// <summary>
        /// Applies the same strict less-than rule as the folder variant, here to files chosen by
        /// fileSpecification and topDirectoryOnly.
        /// </summary>
        public void DeleteFilesWhereBaseEndsWithDateTime(string folder, DateTime ageTreshold, string fileSpecification, bool topDirectoryOnly)
        {
            Func<DateTime, bool> matchCondition = delegate (DateTime folderDateTime)
            {
                return folderDateTime < ageTreshold;
            };

            Logger.LogDebug($"DeleteFilesWhereBaseEndsWithDateTime {folder} {fileSpecification} starije od {DateTimeHelper.HumanIsoDateTime(ageTreshold)}");
            DeleteFilesWhereBasenameEndsWithDateTime(folder, matchCondition, fileSpecification, topDirectoryOnly);
        }

        private void DeleteFilesWhereBasenameEndsWithDateTime(
            string folder,
            Func<DateTime, bool> predicate,
            string fileSpecification,
            bool topDirectoryOnly
        )
        {
            string op = $"DiskCleanerBase.DeleteFilesWhereBaseEndsWithDateTime";
            List<string> files = GetFiles(folder, fileSpecification, topDirectoryOnly);

            if (files == null) return;

            if (files.Count < 1)
            {
                Logger.LogDebug($"{op} nema datoteka");
                return;
            }

            int deleted = 0;

            for (int i = 0; i < files.Count; i++)
            {
                string file = files[i];

                // The date is read from the part of the name before the extension, with an
                // underscore passed to the helper as separator. Files without such a date are
                // skipped, not deleted.
                Result<DateTime> dtRes = DirectoryEntryHelper.GetDateTimeBeforeExtension(file, "_");
                if (dtRes.Failure)
                {
                    Logger.LogDebug($"{op} ignoriram: {dtRes.Error}");
                    continue;
                }

                var dt = dtRes.Value;

                if (!predicate.Invoke(dt))
                {
                    Logger.LogDebug($"{op} ignoriram {file}");
                    continue;
                }

                if (!FileSystemWrapper.FileDelete(file, false).Success)
                {
                    Logger.LogError($"{op} ne mogu obrisati {file}");
                }
                else
                {
                    Logger.LogDebug($"{op} obrisana {file}");
                    deleted++;
                }
            }

            if (deleted > 0)
            {
                Logger.LogInfo($"{op} obrisano datoteka: {deleted}");
            }
        }

        /// <summary>
        /// Flags are tested in the order Monthly, Daily, Yearly, and the first one set wins, so
        /// Monthly combined with Daily yields monthly folders. With none of them set the result is
        /// an empty string. The date digits come from the start of the name or, when a prefix is
        /// given, after the prefix plus one separator character.
        /// </summary>
        private static string MakeDestinationFolderName(string rootFolder, string filename, string fileNamePrefix, DestinationFolderCreateMethods destinationFolderCreateMethod)
        {
            string destinationFolder = string.Empty;

            if (destinationFolderCreateMethod.HasFlag(DestinationFolderCreateMethods.Monthly))
            {
                // Example: prefix app (length 3) with name app_YYYYMMDD.log skips 4 characters,
                // takes the first 6 of the rest as YYYYMM and gives rootFolder/YYYY/MM. A name too
                // short for these Substring calls throws ArgumentOutOfRangeException, which
                // neither this method nor MoveFilesToHistory catches.
                string yyyymm = string.IsNullOrWhiteSpace(fileNamePrefix) ? filename.Substring(0, 6) : filename.Substring(fileNamePrefix.Length + 1).Substring(0, 6);
                string yyyy = yyyymm.Substring(0, 4);
                string mm = yyyymm.Substring(4, 2);
                destinationFolder = Path.Combine(rootFolder, yyyy, mm);
            }
            else if (destinationFolderCreateMethod.HasFlag(DestinationFolderCreateMethods.Daily))
            {
                string yyyymmdd = string.IsNullOrWhiteSpace(fileNamePrefix) ? filename.Substring(0, 8) : filename.Substring(fileNamePrefix.Length + 1).Substring(0, 8);
                string yyyy = yyyymmdd.Substring(0, 4);
                string mm = yyyymmdd.Substring(4, 2);
                string dd = yyyymmdd.Substring(6, 2);
                destinationFolder = Path.Combine(rootFolder, yyyy, mm, dd);
            }
            else if (destinationFolderCreateMethod.HasFlag(DestinationFolderCreateMethods.Yearly))
            {
                string yyyy = string.IsNullOrWhiteSpace(fileNamePrefix) ? filename.Substring(0, 4) : filename.Substring(fileNamePrefix.Length + 1).Substring(0, 4);
                destinationFolder = Path.Combine(rootFolder, yyyy);
            }

            return destinationFolder;
        }

        #endregion Methods
    }
}
