using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Log;
using CytaviaPrint.Infrastructure;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CytaviaPrint.FileSystem
{
    /// <summary>
    /// operacije za čišćenje datotečnog sustava
    /// </summary>
    public class FsCleaner : IFsCleaner
    {
        private readonly ILogger _logger;
        private readonly IMessageHub _messageHub;

        /// <param name="hub"></param>
        /// <param name="logger"></param>
        public FsCleaner(IMessageHub hub, ILogger logger)
        {
            _messageHub = hub;
            _logger = logger;
        }

        /// <summary>
        /// čišćenje datoteka po starosti; za sve metode osim keepFilesFor se može kazati TimeSpan.Zero da neće brisati starost
        /// </summary>
        /// <param name="inFolder">foldere</param>
        /// <param name="keepFilesFor">koliko dugo dozvoliti da datoteke ostaju. undo funkcionalnost</param>
        /// <param name="documentsToKeep">koliko zadnjih dokumenata se preskače pri brisanju</param>
        /// <param name="filePatterns">filePatterns</param>
        public void DeleteOldFiles(string inFolder, TimeSpan keepFilesFor, int documentsToKeep = 0,
            List<string> filePatterns = null)
        {
            DeleteOldFiles(new List<string>() { inFolder }, keepFilesFor, documentsToKeep, filePatterns );
        }

        /// <summary>
        /// čišćenje datoteka po starosti; za sve metode osim keepFilesFor se može kazati TimeSpan.Zero da neće brisati starost
        /// </summary>
        /// <param name="inFolders">folderi</param>
        /// <param name="keepFilesFor">koliko dugo dozvoliti da datoteke ostaju. undo funkcionalnost</param>
        /// <param name="documentsToKeep">koliko zadnjih dokumenata se preskače pri brisanju</param>
        /// <param name="filePatterns">filePatterns</param>
        public void DeleteOldFiles(List<string> inFolders, TimeSpan keepFilesFor, int documentsToKeep = 0, List<string> filePatterns = null)
        {
            // A null folder list does nothing, but filePatterns must be a list even though it
            // defaults to null, since DeleteOld loops over it.
            if (inFolders == null)
            {
                return;
            }
            Preconditions.CheckNotNull(filePatterns, nameof(filePatterns));

            const string _functionName_ = "FsCleaner.DeleteOldFiles";
            _logger.LogDebug($"{_functionName_} start");
            // Computed once, so every folder uses the same cutoff. With keepFilesFor of 2 days at
            // 10:00 on the 5th, files created before 10:00 on the 3rd qualify.
            var delFilesOlderThan = DateTime.UtcNow - keepFilesFor;
            int deleted = 0;
            foreach (var inFolder in inFolders)
            {
                deleted += DeleteOld(inFolder, delFilesOlderThan, documentsToKeep, filePatterns);
            }

            _logger.LogDebug($"{_functionName_} finished (deleted {deleted} files)");
        }

        private int DeleteOld(string folder, DateTime delFilesOlderThan, int documentsToKeep, List<string> filePatterns)
        {
            int deleted = 0;
            foreach (var filePattern in filePatterns)
            {
                // Each pattern has its own try, so a missing folder or a failed listing is logged
                // and the next pattern still runs.
                try
                {
                    var directoryInfo = new DirectoryInfo(folder);
                    // The list is newest first, the newest documentsToKeep are skipped, then the
                    // age filter applies. With 10 files and documentsToKeep 3, only the 7 oldest
                    // can go, and only those older than the cutoff. The count applies per pattern,
                    // and a file matching two patterns is listed twice.
                    var fileList = directoryInfo.GetFiles( filePattern, SearchOption.TopDirectoryOnly).OrderByDescending(t => t.CreationTimeUtc).ToList().Skip(documentsToKeep).Where(t => t.CreationTimeUtc < delFilesOlderThan);
                    foreach (var fileToDelete in fileList)
                    {
                        var ret = Pelneto.FileSystem.FileSystemWrapper.FileDelete(fileToDelete.FullName, false);
                        if (ret.Success)
                        {
                            // Only successful deletes are counted; a file that failed stays on
                            // disk until a later call.
                            deleted++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogException("FsCleaner.DeleteOld", ex);
                }


            }
            return deleted;
        }

        /// <summary>
        /// DeleteCandidates su datoteke koje su obrađene ali se možda nisu mogle pobrisati radi lockova. ovdje ih pokušavamo obrisati ako su starije od keepFilesFor
        /// </summary>
        /// <param name="deleteCandidates">mogući kandidati za brisanje</param>
        /// <param name="inFolder">folder u kojem se brisaju datoteke</param>
        /// <param name="keepFilesFor">koliko dugo dozvoliti da datoteke ostaju</param>
        /// <param name="documentsToKeep">broj novih datoteka koje se ne diraju</param>
        /// <param name="filePatterns">koje datoteke da se diraju; recimo *.pdf </param>
        public void DeleteFileIf(Dictionary<string, DateTime> deleteCandidates, string inFolder, TimeSpan keepFilesFor,
            int documentsToKeep, List<string> filePatterns)
        {
            Preconditions.CheckNotNull(deleteCandidates, nameof(deleteCandidates));
            Preconditions.CheckNotNull(filePatterns, nameof(filePatterns));

            const string _functionName_ = "FsCleaner.DeleteFileIf";
            var delFilesOlderThan = DateTime.UtcNow - keepFilesFor;
            _logger.LogDebug($"{_functionName_} started");
            int deleted = 0;

            foreach (var fileMask in filePatterns)
            {
                try
                {
                    var directoryInfo = new DirectoryInfo(inFolder);
                    var fileList = directoryInfo.GetFiles(fileMask, SearchOption.TopDirectoryOnly).OrderByDescending(t => t.CreationTimeUtc).ToList().Skip(documentsToKeep).Where(t => t.CreationTimeUtc < delFilesOlderThan);
                    foreach (var fileToDelete in fileList)
                    {
                        var file = fileToDelete.FullName;
                        // Keys must equal FileInfo.FullName under the dictionary's own comparer.
                        // Candidates that are too new, or among the newest documentsToKeep, stay
                        // in the dictionary.
                        if (deleteCandidates.ContainsKey(file))
                        {
                            //u ovoj točki je datoteka obrađena i starija od keepFilesFor; možemo ju brisati
                            var ret = Pelneto.FileSystem.FileSystemWrapper.FileDelete(file, false);
                            // Removing entries inside this loop is allowed because the loop
                            // enumerates the directory listing, not deleteCandidates.
                            if (ret.Success)
                            {
                                _messageHub.Publish(new FileDeleteMessage() { FileName = file });
                                deleted++;
                                //potrebno maknuti iz Dictionary kako ne bi smatrano obrađenom
                                if (deleteCandidates.Remove(file))
                                {
                                    _logger.LogDebug($"{_functionName_} obrisana datoteka {file}");
                                }
                                else
                                {
                                    _logger.LogError($"{_functionName_} obrisana datoteka {file} nije brisana iz DeleteCandidates.");
                                }
                            }
                            else
                            {
                                // The file stays in deleteCandidates, so the next call tries it
                                // again.
                                _logger.LogDebug($"{_functionName_} ne mogu obrisati {file}");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogException(_functionName_, ex);
                }
            }
            _logger.LogInfo($"{_functionName_} deleted {deleted} documents.");
        }
    }
}
