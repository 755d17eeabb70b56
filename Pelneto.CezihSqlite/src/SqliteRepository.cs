/*
 * Keeps answers and messages in SQLite files split into time partitions, plus one shared config
 * file, and routes each public data call to the store object for the open partition. Init must run
 * first: it prepares the folder by migrating old layouts and names, encrypting plain files and
 * pruning old partitions, opens the config store, then reopens the partition whose answer file
 * name sorts last or opens one through OpenNewIntervalIfNeeded. OpenNewIntervalIfNeeded and
 * OpenInterval replace both partition stores when the interval name changes. Every data call
 * passes through StorageFunc, which counts in-flight calls so StopRepository can report when
 * storage has gone idle.
 */
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Core.Types;
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using CezihSqlite.Repository;
using CezihContracts.EntIk;
using CezihContracts.Entity;
using Polly;

namespace CezihSqlite
{
    public class SqliteRepository : IRepository
    {
        /// <summary>
        /// Used as the storage password when encryption is on and no password was given.
        /// </summary>
        private const string DefaultStoragePassword = "<storage-password>";

        private DateInterval _myDateInterval;
        public string DataPath { get; private set; }
        public DateTimeOffset StartPartitionTs { get; private set; }
        public DateTimeOffset EndPartitionTs { get; private set; }
        /// <summary>
        /// Null until an interval is opened, so the first OpenNewIntervalIfNeeded or OpenInterval
        /// call always opens files; its text is the second dot-separated part of each partition
        /// file name.
        /// </summary>
        public string CurrentIsoInterval { get; private set; }
        /// <summary>
        /// Set only by StopRepository and never cleared in this class, so every storage call after
        /// it returns a default value without reaching a database.
        /// </summary>
        private bool _stopRequested;
        /// <summary>
        /// Empty when encryption is off, otherwise the given password or DefaultStoragePassword;
        /// passed to every store and to the encrypter.
        /// </summary>
        private readonly string _storagePassword;
        private readonly string _fileNamePrefix;
        private readonly string _configFileNamePrefix;
        private readonly string _partitionInterval;
        private readonly string _programVersion;
        /// <summary>
        /// How many partition files of each type (answer, message) survive pruning; with 3 and five
        /// answer files, the two names that sort first are deleted.
        /// </summary>
        private readonly int _keepMaxPartitions;
        private readonly ISqliteSchemaUpgrader _schemaUpgrader;
        private readonly ILogger _logger;
        private readonly bool _encrypt;

        /// <summary>
        /// Number of storage calls currently running; changed only through Interlocked in
        /// StorageFunc and read by StopRepository.
        /// </summary>
        private int _currentActionCount;
        /// <summary>
        /// Replaced by a new instance whenever an interval is opened; StorageFunc delegates bind to
        /// whatever instance is in this field at call time.
        /// </summary>
        private IAnswerRepository _answerDb;
        private IMessageRepository _messageDb;
        /// <summary>
        /// A single config store for all intervals, assigned only in Prepare during Init.
        /// </summary>
        private IConfigRepository _configDb;

        /// <summary>
        /// Only stores settings and builds the schema upgrader; no file is touched until Init. An
        /// empty or whitespace folderName falls back to the local application data folder.
        /// </summary>
        public SqliteRepository(
            string programVersion,
            ILogger logger,
            string password = "",
            string partitionInterval = "1M",
            int keepMaxPartitions = 3,
            string folderName = "",
            string fileNamePrefix = "CezihSqlite",
            string configFileNamePrefix = "CezihSqlite",
            bool encrypt = true)
        {
            _programVersion = programVersion;
            _logger = logger;
            _storagePassword = password;
            _encrypt = encrypt;
            // With encryption on, a blank password becomes the default one; with it off, any given
            // password is dropped so every file opens with an empty password.
            if (_encrypt)
            {
                if (string.IsNullOrWhiteSpace(password))
                {
                    _storagePassword = DefaultStoragePassword;
                }
            }
            else
            {
                _storagePassword = string.Empty;
            }
            _partitionInterval = partitionInterval;
            _keepMaxPartitions = keepMaxPartitions;
            if (string.IsNullOrWhiteSpace(folderName))
            {
                folderName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
            DataPath = folderName;
            _fileNamePrefix = fileNamePrefix;
            _configFileNamePrefix = configFileNamePrefix;
            _schemaUpgrader = new SqliteSchemaUpgrader(_logger, _programVersion);
        }

        /// <summary>
        /// Like every public data method below, this forwards to one sub-store through StorageFunc,
        /// so after StopRepository it returns false without calling the store.
        /// </summary>
        public bool WriteConfig(ConfigEnvelope config)
        {
            // _configDb is assigned only in Prepare, so Init must have run before config calls.
            return StorageFunc<ConfigEnvelope, bool>(_configDb.WriteConfig, config);
        }

        public ConfigEnvelope GetConfigByUserId(string userId)
        {
            return StorageFunc<string, ConfigEnvelope>(_configDb.GetConfigByUserId, userId);
        }

        public bool WriteAnswer(IAnswerTransferData answer)
        {
            // The delegate is built from the current _answerDb, so after an interval switch new
            // answers go into the new partition's answer file.
            return StorageFunc<IAnswerTransferData, bool>(_answerDb.Add, answer);
        }

        public bool SentAnswer(string ikAnswerId)
        {
            return StorageFunc<string, bool>(_answerDb.SentAnswer, ikAnswerId);
        }

        public List<IAnswerTransferData> FindUnsentAnswers()
        {
            // Searches only the answer store of the open partition; answers kept in older
            // partition files are not reached here.
            return StorageFunc<List<IAnswerTransferData>>(_answerDb.FindUnsentAnswers);
        }

        public IEnumerable<IAnswerTransferData> FindAnswersForServerMsgId(string serverMsgId)
        {
            return StorageFunc<string, IEnumerable<IAnswerTransferData>>(_answerDb.FindAnswersForServerMsgId, serverMsgId);
        }

        public bool WriteMessage(ICezihMessageEntity message)
        {
            return StorageFunc<ICezihMessageEntity, bool>(_messageDb.WriteMessage, message);
        }

        public bool SentMessage(string serverMsgId, string ikMsgId)
        {
            return StorageFunc<string, string, bool>(_messageDb.SentMessage, serverMsgId, ikMsgId);
        }

        public bool SentMessageIkMsgIds(string ikMsgId)
        {
            return StorageFunc<string, bool>(_messageDb.SentMessageIkMsgIds, ikMsgId);
        }

        public bool SetMessageFlags(string serverMsgId, string messageFlags)
        {
            return StorageFunc<string, string, bool>(_messageDb.SetMessageFlags, serverMsgId, messageFlags);
        }

        public List<ICezihMessageEntity> FindAllUnsentMessages()
        {
            // Like FindUnsentAnswers, this queries only the message store of the open partition.
            return StorageFunc<List<ICezihMessageEntity>>(_messageDb.FindAllUnsent);
        }

        public List<ICezihMessageEntity> FindAllMessagesByServerIds(List<string> serverMsgIds)
        {
            return StorageFunc<List<string>, List<ICezihMessageEntity>>(_messageDb.FindAllByServerIds, serverMsgIds);
        }

        public List<ICezihMessageEntity> FindMessagesByServerId(string serverMsgId)
        {
            return StorageFunc<string, List<ICezihMessageEntity>>(_messageDb.FindByServerId, serverMsgId);
        }

        public List<ICezihMessageEntity> FindServerMsg(string ikMsgId)
        {
            return StorageFunc<string, List<ICezihMessageEntity>>(_messageDb.FindServerMsg, ikMsgId);
        }

        public List<ICezihMessageEntity> FindUnsentIkMsgIds()
        {
            return StorageFunc<List<ICezihMessageEntity>>(_messageDb.FindUnsentIkMsgIds);
        }

        /// <summary>
        /// Runs f with the in-flight counter raised; the decrement sits in finally, so the count
        /// drops back even when f throws, and the exception still reaches the caller. After
        /// StopRepository it returns default(TResult): false for bool and null for lists, the
        /// config or the enumerable.
        /// </summary>
        private TResult StorageFunc<T, TResult>(Func<T, TResult> f, T param)
        {
            if (_stopRequested)
            {
                return default(TResult);
            }
            try
            {
                Interlocked.Increment(ref _currentActionCount);
                return f(param);
            }
            finally
            {
                Interlocked.Decrement(ref _currentActionCount);
            }
        }

        /// <summary>
        /// Same stop guard and counting as the one-argument overload, for parameterless queries.
        /// </summary>
        private TResult StorageFunc<TResult>(Func<TResult> f)
        {
            if (_stopRequested)
            {
                return default(TResult);
            }
            try
            {
                Interlocked.Increment(ref _currentActionCount);
                return f();
            }
            finally
            {
                Interlocked.Decrement(ref _currentActionCount);
            }
        }

        /// <summary>
        /// Same stop guard and counting, for two-argument calls such as SentMessage and
        /// SetMessageFlags.
        /// </summary>
        private TResult StorageFunc<T1, T2, TResult>(Func<T1, T2, TResult> f, T1 param1, T2 param2)
        {
            if (_stopRequested)
            {
                return default(TResult);
            }
            try
            {
                Interlocked.Increment(ref _currentActionCount);
                return f(param1, param2);
            }
            finally
            {
                Interlocked.Decrement(ref _currentActionCount);
            }
        }

        /// <summary>
        /// Sets the stop flag and reports whether storage is idle. A false result means calls were
        /// still running at that moment; calling again repeats the check, since the flag stays set.
        /// </summary>
        public bool StopRepository()
        {
            _stopRequested = true;
            // A volatile read, so the latest value written by other threads' Interlocked
            // operations is seen.
            return Thread.VolatileRead(ref _currentActionCount) < 1;
        }

        /// <summary>
        /// Returns false when the data folder cannot be created or the last answer file name has no
        /// dot; with no answer file at all it returns whatever OpenNewIntervalIfNeeded returns.
        /// </summary>
        public bool Init()
        {
            string op = "SqliteRepository.Init";
            if (!Prepare(op))
            {
                return false;
            }
            // Picks the answer file whose name sorts last among those ending in answer plus the
            // active extension, whatever their prefix.
            string lastAnswerFile = GetLastRepository(DataPath, "answer");
            if (string.IsNullOrWhiteSpace(lastAnswerFile))
            {
                // No answer partition yet: open one for the interval built with no date.
                return OpenNewIntervalIfNeeded();
            }
            string answerPath = Path.Combine(DataPath, lastAnswerFile);
            // The answer store opens on the exact file found, while the message store below is
            // named from the interval read out of that file name, so both use the same interval
            // even when no message file existed.
            _answerDb = new AnswerRepository(_schemaUpgrader, _logger, answerPath, _storagePassword);
            // For a name like Prefix.<interval>.answer.s3db this sets CurrentIsoInterval and the
            // partition bounds from the second dot part.
            if (!ExtractIntervalInfo(_answerDb.FileName))
            {
                _logger.LogError(op + " ne mogu odrediti interval datoteke " + _answerDb.FileName);
                return false;
            }
            _logger.LogInfo(op + " AnswerDb: " + _answerDb.FileName);
            _messageDb = OpenMessageRepository(DataPath);
            _logger.LogInfo(op + " MessageDb: " + _messageDb.FileName);
            return true;
        }

        /// <summary>
        /// Builds the interval holding forDate with the configured partition length and compares
        /// its ISO name with the open one. Only on a change are both stores reopened, so calling
        /// this often within one partition costs just the DateInterval construction and returns
        /// true.
        /// </summary>
        public bool OpenNewIntervalIfNeeded(DateTimeOffset? forDate = null)
        {
            var interval = new DateInterval(forDate, _partitionInterval, null, false);
            if (CurrentIsoInterval != interval.IsoFormat)
            {
                SetInterval(interval);
                return OpenRepositories();
            }
            return true;
        }

        /// <summary>
        /// Same switch as OpenNewIntervalIfNeeded, but from an interval name; the name is kept
        /// exactly as passed, so a different spelling of the same interval counts as a change.
        /// </summary>
        public bool OpenInterval(string forInterval)
        {
            if (CurrentIsoInterval != forInterval)
            {
                SetIntervalFromString(forInterval);
                return OpenRepositories();
            }
            return true;
        }

        /// <summary>
        /// Returns false at the first store that cannot be opened, after logging the folder; on
        /// success it logs the bounds that SetInterval or SetIntervalFromString set just before.
        /// </summary>
        private bool OpenRepositories()
        {
            _answerDb = OpenAnswerRepository(DataPath);
            if (_answerDb == null)
            {
                _logger.LogError("Ne mogu otvoriti AnswerDb: " + DataPath);
                return false;
            }
            _messageDb = OpenMessageRepository(DataPath);
            if (_messageDb == null)
            {
                _logger.LogError("Ne mogu otvoriti MessageDb: " + DataPath);
                return false;
            }
            _logger.LogStatus("Otvoren storage za period: " + StartPartitionTs.ToString() + " - " + EndPartitionTs.ToString());
            return true;
        }

        /// <summary>
        /// Deletes every file in path whose name ends with extension; a file that cannot be deleted
        /// is logged and the loop goes on.
        /// </summary>
        private void DeleteFilesWithExtension(string path, string extension, string op)
        {
            foreach (FileInfo file in FsUtil.GetFilesEndingWith(path, extension))
            {
                try
                {
                    file.Delete();
                }
                catch (Exception)
                {
                    _logger.LogError(op + " ne mogu obrisati " + file.FullName);
                }
            }
        }

        /// <summary>
        /// Layout and naming migration that Prepare runs on every Init, before any partition store
        /// is opened.
        /// </summary>
        private void Bugfix_4_4_0(string[] fileTypes, string op)
        {
            // Removes a history subfolder and every .db3 file in DataPath.
            FileSystemWrapper.DirectoryDelete(Path.Combine(DataPath, "history"), false);
            DeleteFilesWithExtension(DataPath, "db3", op);
            // Looks for files in a subfolder named like DataPath's own last segment (for a folder
            // Data, that is Data inside Data) and moves them up into DataPath.
            string nestedFolderName = Path.GetFileName(DataPath);
            string nestedPath = Path.Combine(DataPath, nestedFolderName);
            string[] nestedFiles = null;
            // A missing or unreadable nested folder leaves nestedFiles null, which counts as zero
            // failed moves.
            try
            {
                nestedFiles = DirectoryEx.GetFiles(nestedPath);
            }
            catch (Exception)
            {
            }
            int failedMoves = 0;
            if (nestedFiles != null)
            {
                foreach (string nestedFile in nestedFiles)
                {
                    string source = Path.Combine(nestedPath, nestedFile);
                    string destination = Path.Combine(DataPath, nestedFile);
                    try
                    {
                        FileEx.Move(source, destination);
                    }
                    catch (Exception ex)
                    {
                        failedMoves++;
                        _logger.LogException("Bugfix_4_4_0 " + source + " -> " + destination, ex);
                    }
                }
            }
            // The nested folder is removed only when no move failed, so files that could not be
            // moved stay where they were.
            if (failedMoves == 0)
            {
                FileSystemWrapper.DirectoryDelete(nestedPath, false);
            }
            // Prunes old plain .sqlite partitions of each type before renaming, using the same
            // keep count as the other pruning.
            foreach (string fileType in fileTypes)
            {
                List<string> repos = GetSortedRepos(DataPath, fileType, "sqlite");
                if (repos != null)
                {
                    DeleteOldRepos(DataPath, repos);
                }
            }
            var extensions = new List<string> { "sqlite", "s3db" };
            foreach (string fileType in fileTypes)
            {
                foreach (string extension in extensions)
                {
                    List<string> repos = GetSortedRepos(DataPath, fileType, extension);
                    if (repos == null)
                    {
                        continue;
                    }
                    foreach (string fileName in repos)
                    {
                        string[] parts = fileName.Split('.');
                        // Only names with at least four dot parts that start with CezihClient are
                        // renamed, such as CezihClient.<interval>.answer.sqlite; parts[1] is
                        // reparsed and replaced by its ISO form.
                        if (parts.Length < 4 || parts[0] != "CezihClient")
                        {
                            continue;
                        }
                        DateInterval interval;
                        try
                        {
                            // Always parsed as a one-month interval, whatever partition length is
                            // configured; a name that fails to parse is logged and skipped.
                            interval = new DateInterval(parts[1], "1M", false);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogException("Bugfix_4_4_0 nije korektno ime datoteke " + fileName, ex);
                            continue;
                        }
                        parts[1] = interval.IsoFormat;
                        string newFileName = string.Join(".", parts);
                        string source = Path.Combine(DataPath, fileName);
                        string destination = Path.Combine(DataPath, newFileName);
                        // Files already carrying the ISO form keep their name; a failed move is
                        // only logged.
                        if (fileName != newFileName)
                        {
                            if (FileSystemWrapper.FileMove(source, destination).Success)
                            {
                                _logger.LogInfo("Bugfix_4_4_0 " + source + " -> " + destination);
                            }
                            else
                            {
                                _logger.LogInfo("Bugfix_4_4_0 ne mogu move: " + source + " -> " + destination);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only if DataPath cannot be created; migration, encryption and pruning
        /// failures do not stop Init. Files are moved and renamed first, so the encryption and
        /// pruning below find them in DataPath under their final names.
        /// </summary>
        private bool Prepare(string op)
        {
            if (FileSystemWrapper.DirectoryCreate(DataPath).Failure)
            {
                _logger.LogError(op + " ne mogu napraviti " + DataPath);
                return false;
            }
            string[] fileTypes = new string[] { "answer", "message" };
            Bugfix_4_4_0(fileTypes, op);
            _configDb = OpenConfigRepository(DataPath);
            _logger.LogInfo(op + " ConfigDb: " + _configDb.FileName);
            if (_encrypt)
            {
                var encrypter = new SqliteEncrypter(_logger);
                // Each plain .sqlite file in DataPath gets an encrypted copy under the same name
                // with the .s3db extension, for example X.answer.sqlite to X.answer.s3db.
                foreach (FileInfo file in FsUtil.GetFilesEndingWith(DataPath, "sqlite"))
                {
                    string source = file.FullName;
                    string destination = Path.ChangeExtension(source, "s3db");
                    encrypter.Encrypt(source, destination, _storagePassword, null, true);
                }
                // Then the encrypted partitions of each type are pruned down to
                // _keepMaxPartitions.
                foreach (string fileType in fileTypes)
                {
                    List<string> repos = GetSortedRepos(DataPath, fileType, "s3db");
                    if (repos != null)
                    {
                        DeleteOldRepos(DataPath, repos);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the names, not paths, of files in path ending with fileType.extension, such as
        /// answer.s3db, sorted ascending; null when none match, so callers must check. An empty
        /// extension picks s3db with encryption on and sqlite otherwise.
        /// </summary>
        private List<string> GetSortedRepos(string path, string fileType, string extension = "")
        {
            if (string.IsNullOrWhiteSpace(extension))
            {
                extension = _encrypt ? "s3db" : "sqlite";
            }
            string ending = fileType + "." + extension;
            var files = FsUtil.GetFilesEndingWith(path, ending);
            if (files.Count < 1)
            {
                return null;
            }
            if (files.Count == 1)
            {
                return new List<string> { files[0].Name };
            }
            var names = new List<string>(files.Count);
            foreach (FileInfo file in files)
            {
                names.Add(file.Name);
            }
            // Default string sort; DeleteOldRepos removes from the front and GetLastRepository
            // takes the end, so both rely on interval names sorting in time order.
            names.Sort();
            return names;
        }

        /// <summary>
        /// Returns an empty string when no file of this type exists, which Init takes as no
        /// partition yet.
        /// </summary>
        private string GetLastRepository(string path, string fileType)
        {
            List<string> repos = GetSortedRepos(path, fileType);
            if (repos == null)
            {
                return string.Empty;
            }
            return repos[repos.Count - 1];
        }

        /// <summary>
        /// Needs CurrentIsoInterval to be set beforehand, since the file name is built from it.
        /// </summary>
        private IMessageRepository OpenMessageRepository(string path)
        {
            string baseFileName = MakeBaseFileName(CurrentIsoInterval, "message", _fileNamePrefix);
            string plainFileName = MakeNonEncryptedFileName(path, baseFileName);
            if (_encrypt)
            {
                string encryptedFileName = MakeEncryptedFileName(path, baseFileName);
                // The plain file with the same base name is first encrypted into the .s3db file,
                // with the result unchecked; the store then opens the .s3db file with the storage
                // password.
                EncryptFile(plainFileName, encryptedFileName);
                return new MessageRepository(_schemaUpgrader, _logger, encryptedFileName, _storagePassword);
            }
            // Without encryption the plain .sqlite file is opened with an empty password.
            return new MessageRepository(_schemaUpgrader, _logger, plainFileName, "");
        }

        /// <summary>
        /// Same naming and encryption steps as OpenMessageRepository, for the answer type.
        /// </summary>
        private IAnswerRepository OpenAnswerRepository(string path)
        {
            string baseFileName = MakeBaseFileName(CurrentIsoInterval, "answer", _fileNamePrefix);
            string plainFileName = MakeNonEncryptedFileName(path, baseFileName);
            if (_encrypt)
            {
                string encryptedFileName = MakeEncryptedFileName(path, baseFileName);
                EncryptFile(plainFileName, encryptedFileName);
                return new AnswerRepository(_schemaUpgrader, _logger, encryptedFileName, _storagePassword);
            }
            return new AnswerRepository(_schemaUpgrader, _logger, plainFileName, "");
        }

        private IConfigRepository OpenConfigRepository(string path)
        {
            // No interval in the name, so one config file serves all partitions, and its name
            // never matches the answer or message endings that pruning looks for.
            string baseFileName = _configFileNamePrefix + "_config";
            string plainFileName = MakeNonEncryptedFileName(path, baseFileName);
            if (_encrypt)
            {
                string encryptedFileName = MakeEncryptedFileName(path, baseFileName);
                EncryptFile(plainFileName, encryptedFileName);
                return new ConfigRepository(_schemaUpgrader, _logger, encryptedFileName, _storagePassword);
            }
            return new ConfigRepository(_schemaUpgrader, _logger, plainFileName, "");
        }

        /// <summary>
        /// Deletes the names that sort first and keeps the last _keepMaxPartitions: 5 names with a
        /// keep of 3 gives toDelete 2 and removes indexes 0 and 1, while a count at or below the
        /// keep gives zero or less and deletes nothing.
        /// </summary>
        private void DeleteOldRepos(string path, List<string> fileNames)
        {
            if (fileNames == null)
            {
                return;
            }
            int toDelete = fileNames.Count - _keepMaxPartitions;
            for (int i = 0; i < toDelete; i++)
            {
                FileSystemWrapper.FileDelete(Path.Combine(path, fileNames[i]), false);
            }
        }

        /// <summary>
        /// Yields prefix.interval.name; ExtractIntervalInfo reads the interval back as the second
        /// dot part, so neither the prefix nor the interval may contain a dot.
        /// </summary>
        private string MakeBaseFileName(string isoInterval, string name, string fileNamePrefix)
        {
            return fileNamePrefix + "." + isoInterval + "." + name;
        }

        private static string MakeNonEncryptedFileName(string path, string baseFileName)
        {
            return Path.Combine(path, baseFileName + ".sqlite");
        }

        private static string MakeEncryptedFileName(string path, string baseFileName)
        {
            return Path.Combine(path, baseFileName + ".s3db");
        }

        private bool EncryptFile(string nonEncryptedfileName, string encryptedfileName)
        {
            var encrypter = new SqliteEncrypter(_logger);
            return encrypter.Encrypt(nonEncryptedfileName, encryptedfileName, _storagePassword, null, true);
        }

        /// <summary>
        /// Returns false when the file name has no dot; otherwise the text between the first and
        /// second dots becomes the current interval.
        /// </summary>
        private bool ExtractIntervalInfo(string fileName)
        {
            fileName = Path.GetFileName(fileName);
            string[] parts = fileName.Split('.');
            if (parts.Length < 2)
            {
                return false;
            }
            SetIntervalFromString(parts[1]);
            return true;
        }

        /// <summary>
        /// Takes CurrentIsoInterval from the interval's own ISO form, unlike SetIntervalFromString.
        /// </summary>
        private void SetInterval(DateInterval dateInterval)
        {
            _myDateInterval = dateInterval;
            CurrentIsoInterval = dateInterval.IsoFormat;
            StartPartitionTs = dateInterval.StartPartitionTs;
            EndPartitionTs = dateInterval.EndPartitionTs;
        }

        /// <summary>
        /// Keeps the given string as CurrentIsoInterval and derives the partition bounds from it
        /// with the configured partition length.
        /// </summary>
        private void SetIntervalFromString(string isoInterval)
        {
            _myDateInterval = new DateInterval(isoInterval, _partitionInterval, false);
            CurrentIsoInterval = isoInterval;
            StartPartitionTs = _myDateInterval.StartPartitionTs;
            EndPartitionTs = _myDateInterval.EndPartitionTs;
        }
    }
}
