/*
 * Stores events, run history, update history and asset history in three LiteDB files, events, runs
 * and updates, that share one date partition in the data folder. Asset history has its own
 * collection inside the updates file. Init chooses the partition and file names and builds the
 * connection strings, so it has to run before any read or write. Every later operation opens its
 * file through OpenDbAsync, does one insert or query inside a using block, and closes the file
 * again, all under a Polly policy. The async methods catch exceptions, log them and return failed
 * Result values instead of throwing.
 */
using Pelneto.Core.Types;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Storage;
using LiteDB;
using Polly;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static Pelneto.FailureHandling.Result;

namespace SyreLia.Storage
{
    /// <summary>
    /// Logger, DataPath, Encrypt, Ct, StoragePolicy, StoragePassword and the interval helpers are
    /// not declared in this class; they come from BaseManagerRepository.
    /// </summary>
    public sealed class SyreLiaRepository : Pelneto.Manager.BaseManagerRepository, ISyreLiaRepository
    {
        /// <summary>
        /// Connection strings for the three files. Only Init assigns them and OpenDbAsync reads
        /// them, so they stay null until Init has succeeded.
        /// </summary>
        private string _eventsConnectionString;
        private string _runsConnectionString;
        private string _updatesConnectionString;

        /// <summary>
        /// Full paths of the three files, chosen by Init. OpenDbAsync also passes them to the file
        /// deletion helper when an open throws.
        /// </summary>
        private string _eventsDbFullPath;
        private string _runsDbFullPath;
        private string _updatesDbFullPath;

        // Resiliency
        private readonly AsyncPolicy _historyPolicy;

        /// <summary>
        /// Passes the storage name, folder, password, partition interval, file type, partition
        /// limit, encryption flag and ct to the base. OpenDbAsync later checks the inherited Ct
        /// before each attempt to open a file.
        /// </summary>
        public SyreLiaRepository(Pelneto.Log.ILogger logger, string dataFolder, string password, bool encrypt, System.Threading.CancellationToken ct)
            : base(StorageConventions.DefaultStorageName, logger, password, dataFolder, StorageConventions.DefaultStorageName,
                StorageConventions.DefaultPartitionInterval, StorageConventions.EventsFileType, StorageConventions.DefaultMaxPartitions, encrypt, null, ct)
        {
            // _historyPolicy handles only LiteException and retries up to MaxHistoryRetries times,
            // waiting a fixed WaitOnHistoryError milliseconds between tries. When the retries run
            // out, Polly rethrows the last exception into the caller's catch block. A failed
            // Result is not an exception, so this policy returns an OpenDbAsync failure at once
            // and does not retry it.
            _historyPolicy = Policy.Handle<LiteException>().WaitAndRetryAsync(StorageConventions.MaxHistoryRetries,
                _ => TimeSpan.FromMilliseconds(StorageConventions.WaitOnHistoryError));
        }

        /* ================= Baza podataka ================= */
        private enum SubRepository { events, updates, runs };
        /// <summary>
        /// Opens a new LiteDatabase on one of the three files and hands ownership to the caller,
        /// which disposes it in a using block. When the open throws, it deletes database files for
        /// that path, pauses and tries again, up to five attempts in all.
        /// </summary>
        private async Task<Result<LiteDatabase>> OpenDbAsync(SubRepository subRepository)
        {
            // Attempt budget for this call. See the check after the cleanup for how it comes to
            // five attempts.
            int retry = 3;
            string connectionString = string.Empty;
            string dbFullPath = string.Empty;

            // Each of the three enum members selects its own pair of connection string and file
            // path.
            switch (subRepository)
            {
                case SubRepository.events:
                    connectionString = _eventsConnectionString;
                    dbFullPath = _eventsDbFullPath;
                    break;
                case SubRepository.updates:
                    connectionString = _updatesConnectionString;
                    dbFullPath = _updatesDbFullPath;
                    break;
                case SubRepository.runs:
                    connectionString = _runsConnectionString;
                    dbFullPath = _runsDbFullPath;
                    break;
            }

            while (true)
            {
                try
                {
                    // Cancellation is checked at the start of every attempt. It returns a failed
                    // Result rather than throwing, so a cancelled call leaves the loop at once,
                    // even in the middle of retries.
                    if (Ct.IsCancellationRequested)
                        return Result.Fail<LiteDatabase>("CancellationRequested");

                    // UtcDate = true makes LiteDB return stored DateTime values, such as
                    // CreatedTs, in UTC rather than local time.
                    return Ok(new LiteDatabase(connectionString) { UtcDate = true });
                }
                catch (Exception ex)
                {
                    // Short pause before the file cleanup below.
                    await Task.Delay(10);

                    // Application ne može otvoriti datoteku baze podataka jer je već otvorena (npr. od LiteDB Shell-a) tako da ne mogu obrisati microsoft.dumpcounters jer je zaključana. Moram izbrisati sve datoteke ali da bazu izbacim iz cache-a. Obično se ova greška skine s retry-em
                    LiteDbHelper.DeleteDatabaseFiles(dbFullPath, true).OnFailure(result => // true = delete DumpCounters
                    {
                        // Cleanup errors are only logged. The loop still goes on to the attempt
                        // check and to the next open.
                        Logger.LogError($"SyreLiaRepository.OpenDbAsync {result.Error}");
                    }).OnSuccess((deleted) =>
                    {
                        // The first pass (flag true) reported nothing deleted, so a second pass
                        // runs with flag false. Its failure is also only logged.
                        if (deleted == 0)
                            LiteDbHelper.DeleteDatabaseFiles(dbFullPath, false).OnFailure(r2 => // false = ne brišem DumpCounters ili belgodi nešto drugo
                            {
                                Logger.LogError($"SyreLiaRepository.OpenDbAsync {r2.Error}");
                            });
                    });
                    // The test reads retry before it is decremented. Failed attempts leave retry
                    // at 2, 1, 0 and then -1, and the fifth failure sees -1 and gives up, so there
                    // are five opens and four waits between them.
                    if (retry-- < 0)
                    {
                        string error = $"SyreLiaRepository.OpenDbAsync ne mogu otvoriti {_dbFullPath}";
                        // Only the final exception is logged. The caller gets the message text as
                        // a failed Result.
                        Logger.LogException(error, ex);
                        return Result.Fail<LiteDatabase>(error);
                    }
                    // Together with the earlier 10 ms delay, each failed attempt waits about 110
                    // ms plus cleanup time before the next open.
                    await Task.Delay(100);
                }
            }
        }

        /* ================= Baza podataka ================= */

        /// <summary>
        /// Uvijek baza se otvara ovisno samo o inicijalizaciji ovdje, a nikada o datumu (osim kada se podešava interval).
        /// Datum se upisuje u dokument, a randi transparentnosti se ostavlja year_month_day za lakše čitanje datoteka
        /// baza podataka u nekoj user aplikaciji.
        /// </summary>
        /// <param name="createNewDb">true = briši staru bazu</param>
        /// <returns>Result</returns>
        public Result Init(bool createNewDb = false)
        {
            // Prefix for the failure and log messages, for example "SyreLiaRepository.Init".
            string where = $"{nameof(SyreLiaRepository)}.{nameof(Init)}";

            
            // The data folder must exist before it is searched for partition files. On failure,
            // Init stops before any path or connection string has been set.
            if (FileSystemWrapper.DirectoryCreate(DataPath).Failure)
            {
                return Result.Fail($"{where} ne mogu napraviti {DataPath}");
            }

            // Učitavam zadnju bazu s toga niza !
            string lastRepository = GetLastRepository(DataPath, "events");
            // An empty name means no events file was found, so a new partition is started from the
            // current UTC time. Otherwise the events file that GetLastRepository returns is
            // reused, and the runs and updates files follow its interval.
            if (string.IsNullOrWhiteSpace(lastRepository))
            {
                DateInterval di = new(DateTimeOffset.UtcNow, PartitionInterval);

                // SetInterval is called only when the stored interval differs. For example, with a
                // daily PartitionInterval, a second Init on the same UTC day keeps the current
                // interval.
                if (CurrentIsoInterval != di.IsoFormat)
                {
                    SetInterval(di);
                }

                // events
                string baseFileName = MakeBaseFileName(CurrentIsoInterval, "events");
                // Encrypt decides which helper names the file, so encrypted and plain databases
                // with the same base name get different file names.
                _eventsDbFullPath = Encrypt
                    ? LiteDbHelper.MakeEncryptedFileName(DataPath, baseFileName)
                    : LiteDbHelper.MakeNonEncryptedFileName(DataPath, baseFileName);

                // runs
                baseFileName = MakeBaseFileName(CurrentIsoInterval, "runs");
                _runsDbFullPath = Encrypt
                    ? LiteDbHelper.MakeEncryptedFileName(DataPath, baseFileName)
                    : LiteDbHelper.MakeNonEncryptedFileName(DataPath, baseFileName);

                // updates
                baseFileName = MakeBaseFileName(CurrentIsoInterval, "updates");
                _updatesDbFullPath = Encrypt
                    ? LiteDbHelper.MakeEncryptedFileName(DataPath, baseFileName)
                    : LiteDbHelper.MakeNonEncryptedFileName(DataPath, baseFileName);
            }
            else
            {
                // The events file found on disk is used by its name as it is; only the runs and
                // updates names are rebuilt below.
                _eventsDbFullPath = Path.Combine(DataPath, lastRepository);
                // CurrentIsoInterval names the runs and updates files below, so Init fails here if
                // the interval cannot be read from the events file name.
                if (!ExtractIntervalInfo(lastRepository))
                {
                    return Result.Fail($"{where} ne mogu odrediti interval datoteke {_eventsDbFullPath}");
                }

                string baseFileName = MakeBaseFileName(CurrentIsoInterval, "runs");
                _runsDbFullPath = Encrypt
                    ? LiteDbHelper.MakeEncryptedFileName(DataPath, baseFileName)
                    : LiteDbHelper.MakeNonEncryptedFileName(DataPath, baseFileName);

                baseFileName = MakeBaseFileName(CurrentIsoInterval, "updates");
                _updatesDbFullPath = Encrypt
                    ? LiteDbHelper.MakeEncryptedFileName(DataPath, baseFileName)
                    : LiteDbHelper.MakeNonEncryptedFileName(DataPath, baseFileName);
            }

            // Da li novu
            if (createNewDb)
            {
                // The interval is built from the current time. The files are
                // deleted only when the selected partition is the current one, so older partitions
                // are never wiped by createNewDb.
                DateInterval di = new(DateTimeOffset.UtcNow, PartitionInterval);
                if (CurrentIsoInterval == di.IsoFormat)
                {
                    // Files are deleted in the order events, runs, updates, and Init stops at the
                    // first failure. Earlier files may already be gone when Init returns a
                    // failure.
                    if (!LiteDbHelper.DeleteFile(_eventsDbFullPath))
                    {
                        return Result.Fail($"{where} ne mogu obrisati staru bazu {_eventsDbFullPath}");
                    }
                    if (!LiteDbHelper.DeleteFile(_runsDbFullPath))
                    {
                        return Result.Fail($"{where} ne mogu obrisati staru bazu {_runsDbFullPath}");
                    }
                    if (!LiteDbHelper.DeleteFile(_updatesDbFullPath))
                    {
                        return Result.Fail($"{where} ne mogu obrisati staru bazu {_updatesDbFullPath}");
                    }
                }
            }
            
            // The connection strings are built after any deletion, from the final paths, the
            // inherited password and SharedConnection. OpenDbAsync uses these strings on every
            // later call.
            _eventsConnectionString = LiteDbHelper.CreateConnectionString(_eventsDbFullPath, StoragePassword, SharedConnection);
            _runsConnectionString = LiteDbHelper.CreateConnectionString(_runsDbFullPath, StoragePassword, SharedConnection);
            _updatesConnectionString = LiteDbHelper.CreateConnectionString(_updatesDbFullPath, StoragePassword, SharedConnection);
            // The log shows the full folder but only the file names of the three databases.
            Logger.LogInfo($"{where} DataPath={DataPath}");
            Logger.LogInfo($"{where} events={Path.GetFileName(_eventsDbFullPath)}");
            Logger.LogInfo($"{where} runs={Path.GetFileName(_runsDbFullPath)}");
            Logger.LogInfo($"{where} updates={Path.GetFileName(_updatesDbFullPath)}");
            return Ok();
        }

        /* ================= Events ================= */

        public async Task<Result> WriteEventAsync(EventDTO eventDTO)
        {
            // A null event fails before any database is opened, without retry and without a log
            // entry.
            if (eventDTO is null)
            {
                return Fail($"{nameof(WriteEventAsync)} eventDTO je null !?");
            }

            try
            {
                // Event writes use the inherited StoragePolicy, not _historyPolicy.
                return await StoragePolicy.ExecuteAsync<Result>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.events);
                    if (!opened.Success)
                    {
                        return Result.Fail(opened.Error);
                    }

                    // The file is opened and disposed on every call, so the next operation opens
                    // it again through OpenDbAsync.
                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<EventDTO> col = db.GetCollection<EventDTO>("events");
                        // An Id that already exists in the collection makes Insert throw
                        // LiteException.
                        col.Insert(eventDTO);
                        return Ok();
                    }
                });
            }
            catch (Exception ex)
            {
                // Exceptions that escape the policy are logged with the event Id and returned as a
                // failed Result carrying the exception message.
                string error = $"{nameof(WriteEventAsync)}(id={eventDTO.Id})";
                Logger.LogException(error, ex);
                return Fail($"{error} {ex.Message}");
            }
        }

        /// <summary>
        /// Reads from the events file of the partition that Init selected. A missing record comes
        /// back as a failed Result rather than an exception.
        /// </summary>
        public async Task<Result<EventDTO>> FindEventByIdAsync(string id)
        {
            try
            {
                return await StoragePolicy.ExecuteAsync<Result<EventDTO>>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.events);
                    if (!opened.Success)
                    {
                        return Result.Fail<EventDTO>(opened.Error);
                    }

                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<EventDTO> events = db.GetCollection<EventDTO>("events");
                        // The string id is converted to a BsonValue key. FindById returns null
                        // when no document has that key.
                        EventDTO? entity = events.FindById(id);

                        return entity is not null
                            ? Ok(entity)
                            : Result.Fail<EventDTO>($"{nameof(FindEventByIdAsync)} Ne postoji request id={id}");
                    }
                });
            }
            catch (Exception ex)
            {
                string error = $"{nameof(FindEventByIdAsync)}(id={id})";
                Logger.LogException(error, ex);
                return Result.Fail<EventDTO>($"{error} {ex.Message}");
            }
        }

        /* ================= RunHistory ================= */

        public async Task<Result> WriteRunHistoryAsync(RunHistoryDTO runEvent)
        {
            // A null record fails at once, before any database is opened.
            if (runEvent is null)
            {
                return Fail($"{nameof(WriteRunHistoryAsync)} runEvent je null !?");
            }

            try
            {
                // This policy retries LiteException from the open-and-insert block. For example,
                // with MaxHistoryRetries = 3 the insert is tried up to four times, with
                // WaitOnHistoryError ms between tries.
                return await _historyPolicy.ExecuteAsync<Result>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.runs);
                    if (opened.Failure)
                    {
                        // The open failure is passed on unchanged. Because it is a Result and not
                        // an exception, the policy does not retry it.
                        return opened;
                    }

                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<RunHistoryDTO> col = db.GetCollection<RunHistoryDTO>("run_history");
                        // A duplicate Id throws LiteException here. _historyPolicy retries that
                        // like any other LiteException, and the catch below then turns it into a
                        // failed Result.
                        col.Insert(runEvent);
                        return Ok();
                    }
                });
            }
            catch (Exception ex)
            {
                string error = $"{nameof(WriteRunHistoryAsync)}(id={runEvent.Id})";
                Logger.LogException(error, ex);
                return Fail($"{error} {ex.Message}");
            }
        }

        /// <summary>
        /// Like every lookup by Id in this class, it uses StoragePolicy, although run history
        /// writes use _historyPolicy.
        /// </summary>
        public async Task<Result<RunHistoryDTO>> FindRunHistoryByIdAsync(string id)
        {
            try
            {
                return await StoragePolicy.ExecuteAsync<Result<RunHistoryDTO>>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.runs);
                    if (!opened.Success)
                    {
                        return Result.Fail<RunHistoryDTO>(opened.Error);
                    }

                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<RunHistoryDTO> events = db.GetCollection<RunHistoryDTO>("run_history");
                        RunHistoryDTO? entity = events.FindById(id);
                        return entity is not null
                            ? Ok(entity)
                            : Result.Fail<RunHistoryDTO>($"{nameof(FindRunHistoryByIdAsync)} Ne postoji id={id}");

                    }
                });
            }
            catch (Exception ex)
            {
                string error = $"{nameof(FindRunHistoryByIdAsync)}(id={id})";
                Logger.LogException(error, ex);
                return Result.Fail<RunHistoryDTO>($"{error} {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the run records for one program from the runs file, oldest first, with at most
        /// limit entries.
        /// </summary>
        public async Task<Result<RunHistoryDTO[]>> GetRunHistoryByProgramAsync(string program, int limit = int.MaxValue)
        {
            try
            {
                return await _historyPolicy.ExecuteAsync<Result<RunHistoryDTO[]>>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.runs);
                    if (!opened.Success)
                    {
                        return Result.Fail<RunHistoryDTO[]>(opened.Error);
                    }

                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<RunHistoryDTO> events = db.GetCollection<RunHistoryDTO>("run_history");
                        // EnsureIndex runs on every call. It creates the index the first time and
                        // leaves an existing index as it is.
                        events.EnsureIndex(incident => incident.Program);
                        events.EnsureIndex(incident => incident.CreatedTs);

                        // Results are sorted by CreatedTs ascending and Limit keeps the first
                        // rows. With limit = 10 and 25 matches, the 10 oldest are returned; with
                        // no match, an empty array comes back inside an Ok result.
                        RunHistoryDTO[]? entity = events.Query()
                            .OrderBy(x => x.CreatedTs)
                            .Where(x => x.Program == program)
                            .Limit(limit)
                            .ToArray();

                        return entity is not null
                            ? Ok(entity)
                            : Result.Fail<RunHistoryDTO[]>($"{nameof(GetRunHistoryByProgramAsync)} Ne postoji program={program}");

                    }
                });
            }
            catch (Exception ex)
            {
                string error = $"{nameof(GetRunHistoryByProgramAsync)}(program={program})";
                Logger.LogException(error, ex);
                return Result.Fail<RunHistoryDTO[]>($"{error} {ex.Message}");
            }
        }
        
        /// <summary>
        /// Counts the run records whose Program and Result equal the arguments, with result
        /// defaulting to "OK". All matching rows are loaded and the array length is returned, so a
        /// program with no matches gives Ok(0).
        /// </summary>
        public async Task<Result<int>> GetRunCountByProgramAndResultAsync(string program, string result = "OK")
        {
            try
            {
                return await _historyPolicy.ExecuteAsync<Result<int>>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.runs);
                    if (!opened.Success)
                    {
                        return Result.Fail<int>(opened.Error);
                    }

                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<RunHistoryDTO> events = db.GetCollection<RunHistoryDTO>("run_history");
                        // Only Program gets an index here. The Result comparison has no index of
                        // its own.
                        events.EnsureIndex(attrs => attrs.Program);

                        RunHistoryDTO[]? entity = events.Query()
                            .Where(x => x.Program == program)
                            .Where(x => x.Result == result)
                            .ToArray();

                        return entity is not null
                            ? Ok(entity.Length)
                            : Result.Fail<int>($"{nameof(GetRunCountByProgramAndResultAsync)} ne postoje zapisi (program={program}, result={result})");
                    }
                });
            }
            catch (Exception ex)
            {
                string error = $"{nameof(GetRunCountByProgramAndResultAsync)}(program={program}, result={result})";
                Logger.LogException(error, ex);
                return Result.Fail<int>($"{error} {ex.Message}");
            }
        }

        /* ================= UpdateHistory ================= */

        public async Task<Result> WriteUpdateHistoryAsync(UpdateHistoryDTO updateEvent)
        {
            // A null record fails before any database is opened.
            if (updateEvent is null)
            {
                return Fail($"{nameof(WriteUpdateHistoryAsync)} updateEvent je null !?");
            }

            try
            {
                // Update history writes go to the updates file under _historyPolicy, so
                // LiteException from Insert, including a duplicate Id, is retried before the catch
                // below handles it.
                return await _historyPolicy.ExecuteAsync<Result>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.updates);
                    if (opened.Failure)
                    {
                        // The open failure is returned as it is and is not retried by the policy.
                        return opened;
                    }

                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<UpdateHistoryDTO> col = db.GetCollection<UpdateHistoryDTO>("update_history");
                        col.Insert(updateEvent);
                        return Ok();
                    }
                });
            }
            catch (Exception ex)
            {
                string error = $"{nameof(WriteUpdateHistoryAsync)}(id={updateEvent.Id})";
                Logger.LogException(error, ex);
                return Fail($"{error} {ex.Message}");
            }
        }

        /// <summary>
        /// Lookup in the update_history collection of the updates file. A missing Id gives a failed
        /// Result.
        /// </summary>
        public async Task<Result<UpdateHistoryDTO>> FindUpdateHistoryByIdAsync(string id)
        {
            try
            {
                return await StoragePolicy.ExecuteAsync<Result<UpdateHistoryDTO>>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.updates);
                    if (!opened.Success)
                    {
                        return Result.Fail<UpdateHistoryDTO>(opened.Error);
                    }

                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<UpdateHistoryDTO> events = db.GetCollection<UpdateHistoryDTO>("update_history");
                        UpdateHistoryDTO? entity = events.FindById(id);
                        return entity is not null
                            ? Ok(entity)
                            : Result.Fail<UpdateHistoryDTO>($"{nameof(FindUpdateHistoryByIdAsync)} Ne postoji id={id}");

                    }
                });
            }
            catch (Exception ex)
            {
                string error = $"{nameof(FindUpdateHistoryByIdAsync)}(id={id})";
                Logger.LogException(error, ex);
                return Result.Fail<UpdateHistoryDTO>($"{error} {ex.Message}");
            }
        }

        /// <summary>
        /// Same query shape as run history: filtered by Program, oldest CreatedTs first, at most
        /// limit rows.
        /// </summary>
        public async Task<Result<UpdateHistoryDTO[]>> GetUpdateHistoryByProgramAsync(string program, int limit = int.MaxValue)
        {
            try
            {
                return await _historyPolicy.ExecuteAsync<Result<UpdateHistoryDTO[]>>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.updates);
                    if (!opened.Success)
                    {
                        return Result.Fail<UpdateHistoryDTO[]>(opened.Error);
                    }

                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<UpdateHistoryDTO> events = db.GetCollection<UpdateHistoryDTO>("update_history");
                        events.EnsureIndex(incident => incident.Program);
                        events.EnsureIndex(incident => incident.CreatedTs);

                        // For example, limit = 5 with 12 matching updates returns the 5 oldest. No
                        // match returns an empty array inside an Ok result.
                        UpdateHistoryDTO[]? entity = events.Query()
                            .OrderBy(x => x.CreatedTs)
                            .Where(x => x.Program == program)
                            .Limit(limit)
                            .ToArray();

                        return entity is not null
                            ? Ok(entity)
                            : Result.Fail<UpdateHistoryDTO[]>($"{nameof(GetUpdateHistoryByProgramAsync)} Ne postoji program={program}");

                    }
                });
            }
            catch (Exception ex)
            {
                string error = $"{nameof(GetUpdateHistoryByProgramAsync)}(program={program})";
                Logger.LogException(error, ex);
                return Result.Fail<UpdateHistoryDTO[]>($"{error} {ex.Message}");
            }
        }

        /// <summary>
        /// Asset history is written to the updates file, in its own asset_history collection, so it
        /// shares that file's partition, connection string and open retries.
        /// </summary>
        public async Task<Result> WriteAssetHistoryAsync(AssetHistoryDTO assetEvent)
        {
            if (assetEvent is null)
            {
                return Fail($"{nameof(WriteAssetHistoryAsync)} assetEvent je null !?");
            }

            try
            {
                return await _historyPolicy.ExecuteAsync<Result>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.updates);
                    if (opened.Failure)
                    {
                        return opened;
                    }

                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<AssetHistoryDTO> col = db.GetCollection<AssetHistoryDTO>("asset_history");

                        // An Id already in asset_history throws LiteException, which
                        // _historyPolicy retries before the catch reports it.
                        col.Insert(assetEvent);
                        return Ok();
                    }
                });
            }
            catch (Exception ex)
            {
                // The failure message includes the asset record's Id.
                string error = $"{nameof(WriteAssetHistoryAsync)}(id={assetEvent.Id})";
                Logger.LogException(error, ex);
                return Fail($"{error} {ex.Message}");
            }
        }

        /// <summary>
        /// Reads from asset_history in the updates file, not from a file of its own.
        /// </summary>
        public async Task<Result<AssetHistoryDTO>> FindAssetHistoryByIdAsync(string id)
        {
            try
            {
                return await StoragePolicy.ExecuteAsync<Result<AssetHistoryDTO>>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.updates);
                    if (!opened.Success)
                    {
                        return Result.Fail<AssetHistoryDTO>(opened.Error);
                    }

                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<AssetHistoryDTO> events = db.GetCollection<AssetHistoryDTO>("asset_history");
                        AssetHistoryDTO? entity = events.FindById(id);
                        return entity is not null
                            ? Ok(entity)
                            : Result.Fail<AssetHistoryDTO>($"{nameof(FindAssetHistoryByIdAsync)} Ne postoji id={id}");

                    }
                });
            }
            catch (Exception ex)
            {
                string error = $"{nameof(FindAssetHistoryByIdAsync)}(id={id})";
                Logger.LogException(error, ex);
                return Result.Fail<AssetHistoryDTO>($"{error} {ex.Message}");
            }
        }

        /// <summary>
        /// Filters on AssetType and returns the rows oldest CreatedTs first, keeping at most limit
        /// of them.
        /// </summary>
        public async Task<Result<IEnumerable<AssetHistoryDTO>>> GetAssetHistoryByProgramAsync(string assetType, int limit = int.MaxValue)
        {
            try
            {
                return await _historyPolicy.ExecuteAsync<Result<IEnumerable<AssetHistoryDTO>>>(async () =>
                {
                    Result<LiteDatabase> opened = await OpenDbAsync(SubRepository.updates);
                    if (!opened.Success)
                    {
                        return Result.Fail<IEnumerable<AssetHistoryDTO>>(opened.Error);
                    }

                    using (LiteDatabase db = opened.Value)
                    {
                        ILiteCollection<AssetHistoryDTO> events = db.GetCollection<AssetHistoryDTO>("asset_history");
                        // Both indexes are ensured on every call; the calls after the first leave
                        // the existing indexes as they are.
                        events.EnsureIndex(incident => incident.AssetType);
                        events.EnsureIndex(incident => incident.CreatedTs);

                        // ToList reads the rows while the database is still open, before the
                        // using block disposes it.
                        IEnumerable<AssetHistoryDTO>? entity = events.Query()
                            .OrderBy(x => x.CreatedTs)
                            .Where(x => x.AssetType == assetType)
                            .Limit(limit)
                            .ToList();

                        // No match returns an empty list inside an Ok result.
                        return entity is not null
                            ? Ok(entity)
                            : Result.Fail<IEnumerable<AssetHistoryDTO>>($"{nameof(GetAssetHistoryByProgramAsync)} Ne postoji assetType={assetType}");

                    }
                });
            }
            catch (Exception ex)
            {
                // Logged and returned with the assetType argument so the failing query can be
                // identified.
                string error = $"{nameof(GetAssetHistoryByProgramAsync)}(assetType={assetType})";
                Logger.LogException(error, ex);
                return Result.Fail<IEnumerable<AssetHistoryDTO>>($"{error} {ex.Message}");
            }
        }
    }
}
