using System;
using System.Collections.Generic;
using System.IO;

using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Core.Alm;

namespace VallaNia.DiskCleaner
{
    /// <summary>
    /// Čisti podatke SyreLiaa.
    /// </summary>
    public class ManagerData : DiskCleanerBase
    {
        private const string SyreLiaFolder = "SyreLia";
        private const string EventJournalFolder = "events";
        private const string EventFilePrefix = "events";
        private const string ManagerStoragePrefix = "manager";
        private const string ManagerSqliteSuffix = "sqlite";
        private const string AlmStoragePrefix = "alm";

        // templati imena datoteka
        // alm.cache.fin.sqlite
        // alm.reports.fin.sqlite
        // manager.events.fin.sqlite
        // manager.updates.fin.sqlite
        // manager.runs.fin.sqlite

        public const string AlmCacheFileType = "cache";    // ALM cache datoteka
        public const string ReportsFileType = "reports";
        public const string DefaultStorageName = "manager";
        public const string EventsFileType = "events";
        public const string UpdateHistoryFileType = "updates";
        public const string RunHistoryFileType = "runs";

        /// <summary>
        /// Keyed by AlmReportEnum name; each value is a folder with that name directly under
        /// DataPath.
        /// </summary>
        private Dictionary<string, string> Folders { get; }

        /// <inheritdoc/>
        public ManagerData(ILogger logger, string dataPath, string myFolder)
            : base(logger, dataPath, myFolder, SyreLiaFolder)
        {
            Folders = new Dictionary<string, string>();
            // One folder per enum member, so adding a member to AlmReportEnum adds a folder for
            // DeleteOldAlmReports.
            foreach (string freport in Enum.GetNames(typeof(AlmReportEnum)))
            {
                Folders[freport] = Path.Combine(DataPath, freport);
            }
        }

        /// <summary>
        /// Datoteke koje se ne koriste aktivno premještaju se u History.
        /// </summary>
        public void MoveDbsToHistory()
        {
            // premještaj event dataoteka
            DateTime nowUtc = DateTime.UtcNow;
            // Thresholds start from today's UTC midnight, so run time of day does not shift them;
            // run on day 10 means files before day 5 are moved.
            DateTime thresholdEvents = nowUtc.Date.AddDays(-5); // dnevno; prag je 5 dana
            string eventsFolder = Path.Combine(DataPath, SyreLiaFolder, EventJournalFolder);
            // Event journal files live in their own subfolder and use the shorter five day limit.
            MoveFilesToHistory(eventsFolder, EventFilePrefix, "*", thresholdEvents);

            // svi mogući podprefixi CytaviaKonto Manager manager SQLite baze
            DateTime thresholdRun = nowUtc.Date.AddDays(-61); // mjesečni; prag je 61 dan
            string storageFolder = Path.Combine(DataPath, SyreLiaFolder);
            // This first pass covers names of the form manager*.sqlite; the passes below cover
            // each type and storage kind combination.
            MoveFilesToHistory(storageFolder, ManagerStoragePrefix, ManagerSqliteSuffix, thresholdRun);
            // Each storage kind builds prefixes like updates.estorage or cache.storage, matching
            // the file name templates above.
            List<string> storageKinds = new List<string>();
            storageKinds.Add("estorage");
            storageKinds.Add("storage");
            foreach (string storageKind in storageKinds)
            {
                List<string> managerPrefixes = new List<string>();
                managerPrefixes.Add(UpdateHistoryFileType + "." + storageKind);
                managerPrefixes.Add(RunHistoryFileType + "." + storageKind);
                managerPrefixes.Add(EventsFileType + "." + storageKind);
                foreach (string managerPrefix in managerPrefixes)
                {
                    // Manager bases and alm bases share one folder and differ only by the leading
                    // prefix.
                    MoveFilesToHistory(storageFolder, ManagerStoragePrefix, managerPrefix, thresholdRun);
                }
                
                // svi mogući podprefixi CytaviaKonto Manager alm SQLite baze
                List<string> almPrefixes = new List<string>();
                almPrefixes.Add(AlmCacheFileType + "." + storageKind);
                almPrefixes.Add(ReportsFileType + "." + storageKind);
                foreach (string almPrefix in almPrefixes)
                {
                    MoveFilesToHistory(storageFolder, AlmStoragePrefix, almPrefix, thresholdRun);
                }
            }
        }

        /// <summary>
        /// Očisti stare datoteke koje više nikada neće biti korištene.
        /// </summary>
        public void DeleteOldAlmReports()
        {
            DateTime nowUtc = DateTime.UtcNow;
            // Report files older than 31 days from today's UTC midnight are deleted, not moved to
            // history.
            DateTime thresholdReports = nowUtc.Date.AddDays(-31); // dnevno (31d); podrazumijeva se true UTC datum
            foreach (string reportFolder in Folders.Values)
            {
                // A report folder that was never created is skipped instead of logged as an error.
                if (!DirectoryEx.Exists(reportFolder))
                {
                    continue;
                }
                // The true flag is passed here and false in SignerData; files under the threshold
                // date are kept.
                SimpleDeleteFiles(reportFolder, "*.*", true, thresholdReports);
            }
        }
    }
}
