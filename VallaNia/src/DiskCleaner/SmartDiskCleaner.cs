/*
 * Compresses a history tree laid out as producer, year and month folders into .7z archives,
 * working upward from the month level. Compress walks the tree and calls CompressOlderFolder at
 * each level. That method archives a folder's files, except existing .7z archives, only when none
 * was written after the cutoff, and may then delete the originals through FilesDelete. Empty
 * folders are pruned after each year and producer, so a higher level later sees the archives made
 * below it plus any loose files.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Util;

namespace VallaNia.DiskCleaner
{
    /// <summary>
    /// Ok folder se komprimira ako ima željeni uvjet.
    /// </summary>
    public class SmartDiskCleaner : DiskCleanerBase
    {
        public SmartDiskCleaner(ILogger logger, string dataPath, string myFolder)
            : base(logger, dataPath, myFolder, myFolder)
        {
        }

        /// <summary>
        /// Kompresira datoteke u 'history' folderu po podfolderima (matična firma, godina, mjesec).
        /// </summary>
        public void Compress(string rootHistoryFolder, DateTime olderThan, string prefix = "", string suffix = "7z", bool removeUnCompressed = true)
        {
            // Tags every log line of this call with the root folder and the cutoff.
            string opLogPrefix = $"{nameof(SmartDiskCleaner)}.{nameof(Compress)} {rootHistoryFolder} {olderThan}";
            if (!DirectoryEx.Exists(rootHistoryFolder))
            {
                Logger.LogError($"{opLogPrefix} ne postoji folder");
                return;
            }

            // With no prefix given, the root folder's last name segment plus an underscore is
            // used, so a root folder named history gives history_.
            if (string.IsNullOrWhiteSpace(prefix))
            {
                prefix = Path.GetFileNameWithoutExtension(rootHistoryFolder) + "_";
            }
            var rootSubfolders = DirectoryEx.EnumerateDirectories(rootHistoryFolder);
            foreach (string producerFolder in rootSubfolders)
            {
                string producerName = Path.GetFileNameWithoutExtension(producerFolder);
                bool olderSubfoldersPresent = false;
                var yearSubfolders = DirectoryEx.EnumerateDirectories(producerFolder);
                foreach (string yearFolder in yearSubfolders)
                {
                    string yearFolderName = Path.GetFileNameWithoutExtension(yearFolder);
                    bool olderYearSubfoldersPresent = false;
                    var monthSubfolders = DirectoryEx.EnumerateDirectories(yearFolder);
                    foreach (string monthFolder in monthSubfolders)
                    {
                        string monthFolderName = Path.GetFileNameWithoutExtension(monthFolder);
                        // folder koji sigurno može biti kompresiran
                        string monthLevelFileName = Path.Combine(yearFolder, prefix + producerName + yearFolderName + monthFolderName + "." + suffix);
                        // The month archive goes into the year folder, named prefix + producer +
                        // year + month; prefix history_, producer p1, year 2023 and month 04 give
                        // history_p1202304.7z.
                        CompressOlderFolder(monthFolder, monthLevelFileName, olderThan, removeUnCompressed);
                        // Set for every month folder found, whether or not it was compressed, so
                        // it records only that the year has subfolders.
                        olderYearSubfoldersPresent = true;
                    }
                    // ovisno o distribuciji datoteka kompresira god. folder
                    string yearLevelFileName = Path.Combine(producerFolder, prefix + producerName + yearFolderName + "." + suffix);
                    // When the year has month folders, the flag is passed as topDirectoryOnly, so
                    // this level works on the year folder's own files, and the month .7z archives
                    // placed there are skipped by the .7z filter.
                    CompressOlderFolder(yearFolder, yearLevelFileName, olderThan, removeUnCompressed, olderYearSubfoldersPresent);
                    // Runs after month folders may have had their files deleted, so those emptied
                    // folders are handed over for pruning before the producer level is processed.
                    SimpleDeleteEmptyFoldersSubTree(yearFolder);
                    olderSubfoldersPresent = true;
                }
                // ovisno o distribuciji datoteka kompresira folder matične firme (history\untyped folder)
                string producerLevelFileName = Path.Combine(rootHistoryFolder, prefix + producerName + "." + suffix);
                // Same pattern one level up: the producer archive is written in the root folder,
                // named prefix + producer, for example history_p1.7z.
                CompressOlderFolder(producerFolder, producerLevelFileName, olderThan, removeUnCompressed, olderSubfoldersPresent);
                SimpleDeleteEmptyFoldersSubTree(producerFolder);
            }
            SimpleDeleteEmptyFoldersSubTree(rootHistoryFolder);
        }

        /// <summary>
        /// Strukturalno komprimira stare datoteke, pa ih makne iz mape radi ušteda u utrošku prostora na disku.
        /// </summary>
        public void CompressOlderFolder(string folder
            , string destinationFileName
            , DateTime olderThan
            , bool removeUnCompressed = true
            , bool topDirectoryOnly = false)
        {
            string opLogPrefix = $"{nameof(SmartDiskCleaner)}.{nameof(CompressOlderFolder)} {folder} olderThan='{olderThan}'";
            if (!DirectoryEx.Exists(folder))
            {
                Logger.LogInfo($"{opLogPrefix} ne postoji folder");
                return;
            }
            List<string> folderFiles = GetFiles(folder, "*.*", topDirectoryOnly);
            // A null list means the files could not be listed, and the folder is skipped rather
            // than treated as empty.
            if (folderFiles == null)
            {
                Logger.LogError($"{opLogPrefix} ne mogu popisati datoteke. Ignoriram folder.");
                return;
            }
            if (folderFiles.Count < 1)
            {
                Logger.LogDebug($"{opLogPrefix} nema datoteka koje treba kompresirati");
                return;
            }
            // ne komprimira komprimirane datoteke
            List<string> sortedFiles = folderFiles.FindAll(s => !s.EndsWith(".7z", StringComparison.InvariantCultureIgnoreCase));
            if (sortedFiles.Count < 1)
            {
                Logger.LogDebug(opLogPrefix + " u folderu su samo kompresirane datoteke");
                return;
            }
            
            // skeniraj datume datoteka
            foreach (string file in sortedFiles)
            {
                FileInfoEx mFileEx = new FileInfoEx(file);
                // One file newer than the cutoff stops the whole folder, so an archive is made
                // only when every remaining file is at least as old as olderThan; equal times
                // count as old.
                if (mFileEx.LastWriteTimeUtc > olderThan)
                {
                    Logger.LogDebug(opLogPrefix + " datoteka " + file + " zadnja UTC izmjena="
                        + Pelneto.Util.DateTimeHelper.HumanIsoDateTime(mFileEx.LastWriteTimeUtc) + ". Ne radim kompresiju.");
                    return;
                }
            }
            // kompresija
            var namer = new FileCompressor(Logger);
            // Originals are touched only after Compress reports success; on failure nothing is
            // deleted and only an error is logged.
            if (namer.Compress(destinationFileName, sortedFiles.ToArray()))
            {
                if (removeUnCompressed)
                {
                    // A partial deletion is still logged at info level, and the archive is kept
                    // either way.
                    if (FilesDelete(sortedFiles, opLogPrefix))
                    {
                        Logger.LogInfo(opLogPrefix + " napravljena " + destinationFileName + ", obrisane sve datoteke");
                    }
                    else
                    {
                        Logger.LogInfo(opLogPrefix + " napravljena " + destinationFileName + ", nisam obrisao sve datoteke");
                    }
                }
                else
                {
                    Logger.LogInfo(opLogPrefix + " napravljena " + destinationFileName);
                }
            }
            else
            {
                Logger.LogError(opLogPrefix + " nije uspjela kompresija u " + destinationFileName);
            }
        }

        // pokušaj brisanja više datoteka
        private bool FilesDelete(List<string> files, string op)
        {
            // Tries every file even after a failure, counting successes for the debug summary, and
            // returns false if any single deletion failed.
            int deletedCount = 0;
            bool allDeleted = true;
            for (int i = 0; i < files.Count; i++)
            {
                string nextFiles = files[i];
                if (FileSystemWrapper.FileDelete(nextFiles).Failure)
                {
                    allDeleted = false;
                    Logger.LogError(op + " ne mogu obrisati " + nextFiles);
                    continue;
                }
                Logger.LogDebug(op + " obrisana " + nextFiles);
                deletedCount++;
            }
            Logger.LogDebug($"{op} obrisano {deletedCount} datoteka");
            return allDeleted;
        }
    }
}
