/*
 * Keeps one storage file per time partition, named from a prefix, the partition's interval text, a
 * file type and an extension that depends on encryption. Init either resumes the newest matching
 * file in the data folder or opens the file for the current partition; it can also delete that
 * file so storage starts empty. OpenNewIntervalIfNeeded moves the repository to the partition of a
 * given time. Current interval, connection string and file path are kept in protected fields for
 * derived classes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pelneto.Core.Types;
using Pelneto.FileSystem;
using Pelneto.FailureHandling;
using Pelneto.Log;

namespace Pelneto.Storage
{
    /// <summary>
    /// za velike količine podatka kod kojih trebamo veliki broj zapisa
    /// najveći broj podatka bi trebao ići na korištene u ovom repozitoriju
    ///
    /// Bitno je da se za svaki paritionInterval radi nova datoteka
    /// da se handlea prazni direktorij - kreira se nova datoteka
    /// da se handlea više datoteka u direktoriju - pronađe se najnovija i koristi za nove podatke
    /// na ovaj način je omogućeno da se može eksportati datoteka po jednom parition intervalu, i da se datoteke lagano brišu
    /// 
    /// separatni repo za log  poruke - time se sprečava da logiranje prave informacija nepotrebnim smećem
    /// </summary>
    public class RepositoryBase : IRepositoryBase
    {
        /// <summary>
        /// Kept in step with StartPartitionTs, EndPartitionTs and CurrentIsoInterval by SetInterval
        /// and SetIntervalFromString.
        /// </summary>
        protected DateInterval _currentDateInterval;

        public DateTimeOffset StartPartitionTs { get; private set; }
        public DateTimeOffset EndPartitionTs { get; private set; }
        public string CurrentIsoInterval { get; private set; }

        public string RepoName { get; }
        protected readonly ILogger Logger;
        protected readonly string FileNamePrefix;
        protected readonly string PartitionInterval;
        protected readonly int KeepMaxPartitions;
        protected readonly string FileType;
        public string DataPath { get; }
        protected readonly string StoragePassword;
        protected readonly bool Encrypt;
        protected readonly bool SharedConnection;
        protected string _connectionString;
        protected string _dbFullPath;

        /// <summary>
        /// Only stores settings; no file or folder is touched until Init.
        /// </summary>
        public RepositoryBase(string repoName, ILogger logger, string password, 
            string  dataFolder, string fileNamePrefix, 
            string partitionInterval, string fileType, int keepMaxPartitions, bool encrypt = true, bool sharedConnection = true)
        {
            RepoName = repoName;
            Logger = logger;
            StoragePassword = password;
            FileNamePrefix = fileNamePrefix;
            PartitionInterval = partitionInterval;
            KeepMaxPartitions = keepMaxPartitions;
            FileType = fileType;
            Encrypt = encrypt;
            SharedConnection = sharedConnection;
            // Clearing the password makes CreateConnectionString leave it out for unencrypted
            // storage.
            if (!Encrypt)
            {
                StoragePassword = String.Empty;
            }

            if (!String.IsNullOrWhiteSpace(dataFolder))
            {
                DataPath = dataFolder;
            }
            else
            {
                // Without a folder, data goes under the local application data folder, in a
                // subfolder named after the repository.
                DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pelneto", repoName);
            }
        }

        /// <summary>
        /// Returns a file name without its folder, or an empty string when nothing matches.
        /// </summary>
        protected string GetLastRepository(string path, string fileType = "")
        {
            // Choosing the extension by Encrypt keeps encrypted and plain files of the same
            // repository from being picked up in place of each other.
            string fileExt = Encrypt ? LiteDbHelper.DefaultEncryptedStorageExtension : LiteDbHelper.DefaultStorageExtension;
            if (String.IsNullOrWhiteSpace(fileType))
            {
                fileType = this.FileType;
            }
            //search pattern u formi podaci.*.true.estorage
            string suffix = "." + fileType + "." + fileExt;
            var foundFiles = LiteDbHelper.GetFiles(path, FileNamePrefix, suffix);
            if (foundFiles.Count < 1)
            {
                return String.Empty;
            }
            if (foundFiles.Count == 1)
            {
                return foundFiles[0].Name;
            }
            //uzmi nepoznatiji ako imamo više od 1 file
            List<string> newList = new List<string>(foundFiles.Count);
            foreach(var fi in foundFiles)
            {
                newList.Add(fi.Name);
            }
            // Names are sorted as strings; the last one after sorting is taken as the newest.
            newList.Sort(); //nije FileInfo nego Name
            return newList[newList.Count - 1];

        }

        /// <summary>
        /// For example, prefix "podaci", interval "I" and type "day" give "podaci.I.day"; the
        /// extension is added by LiteDbHelper.
        /// </summary>
        protected string MakeBaseFileName(string isoInterval, string fileType)
        {
            string fileName = this.FileNamePrefix + "." + isoInterval + "." + fileType;
            return fileName;
        }

        protected void SetInterval(DateInterval dateInterval)
        {
            _currentDateInterval = dateInterval;
            this.CurrentIsoInterval = dateInterval.IsoFormat;
            this.StartPartitionTs = dateInterval.StartPartitionTs;
            this.EndPartitionTs = dateInterval.EndPartitionTs;
        }

        protected void SetIntervalFromString(string isoInterval)
        {
            // DateInterval rebuilds the bounds from the interval text together with the configured
            // partition span.
            _currentDateInterval = new DateInterval(isoInterval, PartitionInterval);
            CurrentIsoInterval = isoInterval;
            StartPartitionTs = _currentDateInterval.StartPartitionTs;
            EndPartitionTs = _currentDateInterval.EndPartitionTs;
        }

        protected bool ExtractIntervalInfo(string fileName)
        {
            //podaci.2024-05-01_00_T_2025-01-01_00.day.true.storage
            string justFile = Path.GetFileName(fileName);
            // The interval is taken as the second dot-separated segment, so the prefix must
            // contain no dot. For "podaci.I.day.estorage", parts[1] is "I".
            string[] parts = justFile.Split('.');
            if (parts.Length < 2)
            {
                return false;
            }
            this.SetIntervalFromString(parts[1]);
            return true;
        }

        /// <summary>
        /// vraća puni path do nove kreirane datoteke
        /// </summary>
        /// <returns></returns>
        public string OpenNewIntervalIfNeeded(DateTimeOffset? forDate = null)
        {

            string name = $"{RepoName}.{nameof(OpenNewIntervalIfNeeded)} (forDate={forDate})";
            DateInterval di = new DateInterval(forDate: forDate, dateSpan: PartitionInterval);
            // The state changes only when the interval text differs, so repeated calls within one
            // partition keep the same interval.
            if (CurrentIsoInterval != di.IsoFormat)
            {
                SetInterval(di);
            }
            string baseFileName = MakeBaseFileName(CurrentIsoInterval, FileType);
            string fullStoragePath = Encrypt ? 
                LiteDbHelper.MakeEncryptedFileName(DataPath, baseFileName) : 
                LiteDbHelper.MakeNonEncryptedFileName(DataPath, baseFileName);
            // The connection string is rebuilt on every call; the file itself is not created here.
            _connectionString = LiteDbHelper.CreateConnectionString(fullStoragePath, StoragePassword, SharedConnection);
            Logger.LogInfo(name + " FileName: " + fullStoragePath);
            return fullStoragePath;
        }


        public Result Init(bool createNewDb = false)
        {
            string name = this.RepoName + ".Init";
            var dirResult = FileSystemWrapper.DirectoryCreate(DataPath);
            if (dirResult.Failure)
            {
                return dirResult;
            }
            if (createNewDb)
            {
                // The file for the current partition is deleted and the delete result returned, so
                // the next open starts from an empty store.
                _dbFullPath = OpenNewIntervalIfNeeded(DateTimeOffset.UtcNow);
                return FileSystemWrapper.FileDelete(_dbFullPath);
            }
            string lastRepo = GetLastRepository(DataPath);
            if (string.IsNullOrWhiteSpace(lastRepo))
            {
                //nema problema - kreiramo novi i iz njega čitamo podatke
                OpenNewIntervalIfNeeded(DateTimeOffset.UtcNow);
            }
            else
            {
                //imamo postojeću datoteku 
                _dbFullPath = Path.Combine(DataPath, lastRepo);
                // The interval comes from the file name, not the clock, so a resumed repository
                // stays in that older partition until OpenNewIntervalIfNeeded moves it.
                bool result = ExtractIntervalInfo(lastRepo);
                if (!result)
                {
                    return Result.Fail(name + " ne mogu odrediti interval datoteke " + _dbFullPath);
                }
                _connectionString = LiteDbHelper.CreateConnectionString(_dbFullPath,StoragePassword, SharedConnection);
                Logger.LogInfo(name + " FileName: " + _dbFullPath);
            }

            return Result.Ok();
        }
    }
}
