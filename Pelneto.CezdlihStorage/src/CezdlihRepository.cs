/*
 * Keeps requests and responses in a LiteDB file inside DataPath, one collection for each, so they
 * can be written, updated, looked up by id, and the oldest not-yet-sent one picked out. Init must
 * run first: it picks the newest existing messages file or names a new one for the current
 * partition interval, and sets _dbFullPath and _connectionString, which OpenDb reads. Each public
 * data method opens a short-lived database through OpenDb inside a Polly policy: RequestPolicy for
 * requests, ResponsePolicy for responses. A LiteException still thrown after the policy's last
 * retry is written as an ALM storage-access report, logged, and returned as a failed Result
 * instead of being thrown.
 */
using Pelneto.Core.Types;
using Pelneto.Core.Alm;
using Pelneto.Storage;
using Pelneto.FileSystem;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Polly.Contrib.WaitAndRetry;
using LiteDB;
using Polly;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Pelneto.CezdlihStorage
{
    public sealed class CezdlihRepository : RepositoryBase, ICezdlihRepository
    {
        /// <summary>
        /// Gets a StorageAccessFailure report for each Init failure and for each LiteException
        /// caught after a policy gives up.
        /// </summary>
        private readonly IAlmReportFileHandler _almReporter;

        /// <summary>
        /// Retry policy that wraps every request-collection operation; ResponsePolicy below does
        /// the same for the response collection.
        /// </summary>
        private Policy RequestPolicy { get; }
        private Policy ResponsePolicy { get; }

        /// <summary>
        /// Every argument except almReporter and logger has a default. A non-null requestPolicy or
        /// responsePolicy replaces the built-in LiteException retries, and the remaining settings
        /// go straight to RepositoryBase.
        /// </summary>
        public CezdlihRepository(IAlmReportFileHandler almReporter, ILogger logger, string partitionInterval = StorageConventions.DefaultPartitionInterval,
                                 int keepMaxPartitions = StorageConventions.DefaultMaxPartitions, string dataFolder = "",
                                 string fileNamePrefix = StorageConventions.CezdlihStorageName,
                                 string fileType = StorageConventions.MessagesFileType,
                                 string password = StorageConventions.EncryptWith,
                                 bool encrypt = true,
                                 bool sharedConnection = true,
                                 Policy requestPolicy = null,
                                 Policy responsePolicy = null)
            : base(nameof(CezdlihRepository), logger, password, dataFolder, fileNamePrefix, partitionInterval, fileType, keepMaxPartitions, encrypt: encrypt, sharedConnection: sharedConnection)
        {
            _almReporter = almReporter;


            // Default: retry a LiteException up to 3 times with decorrelated-jitter delays whose
            // first retry has a 50 ms median, so one request call runs at most 4 times before the
            // exception leaves Execute.
            if (requestPolicy == null)
                requestPolicy = Policy.Handle<LiteException>().WaitAndRetry(Backoff.DecorrelatedJitterBackoffV2(medianFirstRetryDelay: TimeSpan.FromMilliseconds(50), 3));
            RequestPolicy = requestPolicy;

            // Responses get 10 retries on the same 50 ms jitter schedule, so up to 11 runs.
            if (responsePolicy == null)
                responsePolicy = Policy.Handle<LiteException>().WaitAndRetry(Backoff.DecorrelatedJitterBackoffV2(medianFirstRetryDelay: TimeSpan.FromMilliseconds(50), 10));
            ResponsePolicy = responsePolicy;
        }


        public Result<string> Init()
        {
            var me = $"{GetType().Name}.{nameof(Init)}";
            // A failed directory create stops Init before any file name or connection string is
            // set, leaving _dbFullPath and _connectionString as they were.
            if ( FileSystemWrapper.DirectoryCreate(DataPath).Failure )
            {
                var err = $"ne mogu napraviti {DataPath}";
                _almReporter.WriteAlmReport(err, AlmCategory.StorageAccessFailure);
                return Result.Fail<string>($"{me} {err}");
            }
            // Reuses the newest existing messages file when there is one, so a restart keeps
            // writing to the same partition file.
            var latestDbName = GetLastRepository(DataPath, StorageConventions.MessagesFileType);
            if ( string.IsNullOrWhiteSpace(latestDbName) )
            {
                // No file yet: compute the partition interval containing the current UTC time and
                // switch to it only if it differs from the current one. Then build the file name
                // from CurrentIsoInterval, using the encrypted or plain naming rule that Encrypt
                // selects.
                var fn = new DateInterval(DateTimeOffset.UtcNow, PartitionInterval);
                if ( CurrentIsoInterval != fn.IsoFormat )
                    SetInterval(fn);
                var newFileName = MakeBaseFileName(CurrentIsoInterval, StorageConventions.MessagesFileType);
                _dbFullPath = Encrypt
                    ? LiteDbHelper.MakeEncryptedFileName(DataPath, newFileName)
                    : LiteDbHelper.MakeNonEncryptedFileName(DataPath, newFileName);
            }
            else
            {
                _dbFullPath = Path.Combine(DataPath, latestDbName);
                // The interval must be read back from the file name. If it cannot be, Init fails
                // after _dbFullPath is already set but before any connection string is built.
                if ( !ExtractIntervalInfo(latestDbName) )
                {
                    var err = $"ne mogu odrediti interval datoteke {_dbFullPath}";
                    _almReporter.WriteAlmReport(err, AlmCategory.StorageAccessFailure);
                    return Result.Fail<string>($"{me} {err}");
                }
            }
            // Built once here from the chosen path and StoragePassword; OpenDb opens every session
            // with it.
            _connectionString = LiteDbHelper.CreateConnectionString(_dbFullPath, StoragePassword, true);
            Logger.LogInfo($"{me} FileName: " + _dbFullPath);
            // The success value is the full database path.
            return Result.Ok(_dbFullPath);
        }

        public Result<StorageRequestDTO> FindRequestById(string id)
        {
            try
            {
                // Execute reruns the whole lambda, including OpenDb, on each LiteException. A
                // missing id gives a failed Result, not an exception, so it is not retried.
                return RequestPolicy.Execute(() =>
                {
                    using ( var db = OpenDb() )
                    {
                        var requestCollection = db.GetCollection<StorageRequestDTO>(StorageConventions.RequestCollectionName);
                        var request = requestCollection.FindById(id);
                        return request != null
                            ? Result.Ok(request)
                            : Result.Fail<StorageRequestDTO>($"{nameof(FindRequestById)} Ne postoji request id={id}");
                    }
                });
            }
            catch ( LiteException e )
            {
                // Reached when a LiteException is still thrown after the last retry. Exceptions of
                // other types are not caught here and reach the caller.
                _almReporter.WriteAlmReport(e, AlmCategory.StorageAccessFailure);
                Logger.LogException($"FindRequestById(id={id})", e);
                return Result.Fail<StorageRequestDTO>(e.Message);
            }
        }
        public Result<StorageResponseDTO> FindResponseById(string id)
        {
            try
            {
                // Same pattern as FindRequestById, but with ResponsePolicy's larger retry count.
                return ResponsePolicy.Execute(() =>
                {
                    using ( var db = OpenDb() )
                    {
                        var collection = db.GetCollection<StorageResponseDTO>(StorageConventions.ResponseCollectionName);
                        var data = collection.FindById(id);
                        return data != null
                            ? Result.Ok(data)
                            : Result.Fail<StorageResponseDTO>($"{nameof(FindResponseById)} Ne postoji response id={id}");
                    }
                });
            }
            catch ( LiteException e )
            {
                _almReporter.WriteAlmReport(e, AlmCategory.StorageAccessFailure);
                Logger.LogException($"FindResponseById(id={id})", e);
                return Result.Fail<StorageResponseDTO>(e.Message);
            }
        }
        public Result<StorageRequestDTO> FindUnsentRequest()
        {
            try
            {
                return RequestPolicy.Execute(() =>
                {
                    using ( var db = OpenDb() )
                    {
                        var collection = db.GetCollection<StorageRequestDTO>(StorageConventions.RequestCollectionName);
                        // Loads every matching request (skip 0, no limit) and sorts them in
                        // memory. The match is exact, so a null RequestSentTs does not count as
                        // unsent. ServerRequestTs is compared as a string, so the oldest is found
                        // only when the timestamps sort correctly as text.
                        var request = collection.Find(x => x.RequestSentTs == StorageConventions.NotSentMark, 0, int.MaxValue)
                          // mean sorted according to received time
                          .OrderBy(x => x.ServerRequestTs)
                          .FirstOrDefault();
                        return request != null
                            ? Result.Ok(request)
                            : Result.Fail<StorageRequestDTO>($"{nameof(FindUnsentRequest)} Ne postoji unsent request");
                    }
                });
            }
            catch ( LiteException e )
            {
                _almReporter.WriteAlmReport(e, AlmCategory.StorageAccessFailure);
                Logger.LogException($"{nameof(FindUnsentRequest)}", e);
                return Result.Fail<StorageRequestDTO>(e.Message);
            }
        }

        public Result<StorageResponseDTO> FindUnsentResponse()
        {
            try
            {
                return ResponsePolicy.Execute(() =>
                {
                    using ( var db = OpenDb() )
                    {
                        var collection = db.GetCollection<StorageResponseDTO>(StorageConventions.ResponseCollectionName);
                        // Same selection for responses: SentToOeTs must equal NotSentMark exactly,
                        // and the earliest ResponseReceivedTs in string order wins.
                        var response = collection.Find(x => x.SentToOeTs == StorageConventions.NotSentMark, 0, int.MaxValue)
                          // mean sorted according to received time
                          .OrderBy(x => x.ResponseReceivedTs)
                          .FirstOrDefault();
                        return response != null
                            ? Result.Ok(response)
                            : Result.Fail<StorageResponseDTO>($"{nameof(FindUnsentResponse)} Ne postoji unsent response");
                    }
                });
            }
            catch ( LiteException e )
            {
                _almReporter.WriteAlmReport(e, AlmCategory.StorageAccessFailure);
                Logger.LogException($"{nameof(FindUnsentResponse)}", e);
                return Result.Fail<StorageResponseDTO>(e.Message);
            }
        }
        public Result UpdateRequest(StorageRequestDTO request)
        {
            // A null argument fails at once, without touching the database or reporting to ALM.
            if ( request == null )
                return Result.Fail("UpdateRequest request je null ?!");
            try
            {
                return RequestPolicy.Execute(() =>
                {
                    using ( var db = OpenDb() )
                    {
                        var requestCollection = db.GetCollection<StorageRequestDTO>(StorageConventions.RequestCollectionName);
                        // LiteDB's Update returns false when no document has the same Id. That
                        // becomes a failed Result, which the policy does not retry.
                        var comment = requestCollection.Update(request)
                            ? Result.Ok()
                            : Result.Fail($"{nameof(UpdateRequest)} ne postoji (id={request.Id})");
                        return comment;
                    }
                });
            }
            catch ( LiteException e )
            {
                _almReporter.WriteAlmReport(e, AlmCategory.StorageAccessFailure);
                Logger.LogException($"{nameof(UpdateRequest)}(id={request.Id})", e);
                return Result.Fail(e.Message);
            }
        }
        public Result UpdateResponse(StorageResponseDTO response)
        {
            if ( response == null )
                return Result.Fail("UpdateResponse response je null ?!");
            try
            {
                return ResponsePolicy.Execute(() =>
                {
                    using ( var db = OpenDb() )
                    {
                        var requestCollection = db.GetCollection<StorageResponseDTO>(StorageConventions.ResponseCollectionName);
                        // Needs an existing document with response.Id; nothing is inserted when it
                        // is missing.
                        var comment = requestCollection.Update(response)
                            ? Result.Ok()
                            : Result.Fail($"{nameof(UpdateResponse)} ne postoji (id={response.Id})");
                        return comment;
                    }
                });
            }
            catch ( LiteException e )
            {
                _almReporter.WriteAlmReport(e, AlmCategory.StorageAccessFailure);
                Logger.LogException($"{nameof(UpdateResponse)}(id={response.Id})", e);
                return Result.Fail(e.Message);
            }
        }
        public Result WriteRequest(StorageRequestDTO request)
        {
            if ( request == null )
                return Result.Fail($"{nameof(WriteRequest)} request je null !?");
            try
            {
                return RequestPolicy.Execute(() =>
                {
                    using ( var db = OpenDb() )
                    {
                        var requestCollection = db.GetCollection<StorageRequestDTO>(StorageConventions.RequestCollectionName);
                        // Insert throws a LiteException on a duplicate Id. A repeated write is
                        // therefore retried by the policy, then reported and returned as a
                        // failure.
                        requestCollection.Insert(request);
                        return Result.Ok();
                    }
                });
            }
            catch ( LiteException e )
            {
                _almReporter.WriteAlmReport(e, AlmCategory.StorageAccessFailure);
                Logger.LogException($"{nameof(WriteRequest)}(id={request.Id})", e);
                // Unlike the Find and Update catches, this message carries the method name and id
                // as well as the exception text.
                return Result.Fail($"{nameof(WriteRequest)}(id={request.Id}) {e.Message}");
            }
        }
        public Result WriteResponse(StorageResponseDTO response)
        {
            if ( response == null )
                return Result.Fail($"{nameof(WriteResponse)} response je null !?");
            try
            {
                return ResponsePolicy.Execute(() =>
                {
                    using ( var db = OpenDb() )
                    {
                        var collection = db.GetCollection<StorageResponseDTO>(StorageConventions.ResponseCollectionName);
                        collection.Insert(response);
                        return Result.Ok();
                    }
                });
            }
            catch ( LiteException e )
            {
                _almReporter.WriteAlmReport(e, AlmCategory.StorageAccessFailure);
                Logger.LogException($"{nameof(WriteResponse)}(id={response.Id})", e);
                return Result.Fail($"{nameof(WriteResponse)}(id={response.Id}) {e.Message}");
            }
        }
        /// <summary>
        /// Opens a new LiteDatabase on _connectionString; the caller disposes it in its using
        /// block. On any exception it waits 10 ms, deletes the database's extra files while keeping
        /// the base file, and tries again.
        /// </summary>
        private LiteDatabase OpenDb()
        {
            const int maxTries = 3;
            var tries = maxTries;
            while ( true )
            {
                try
                {
                    // UtcDate makes dates read from the file come back as UTC.
                    return new LiteDatabase(_connectionString) { UtcDate = true };
                }
                catch ( Exception e )
                {
                    Thread.Sleep(10);
                    // Deletes only the extra database files and keeps the base file.
                    var deleted = LiteDbHelper.DeleteDatabaseFiles(_dbFullPath, preserveBaseFile: true);
                    // A failed cleanup is only logged; the next attempt still happens.
                    if ( deleted.Failure )
                        Logger.LogError($"{nameof(CezdlihRepository)}.{nameof(OpenDb)} {deleted.Error}");
                    // Post-decrement tests the old value. With maxTries 3, the check passes on
                    // failures one to four (3, 2, 1, 0), and the fifth failure logs and rethrows,
                    // so one OpenDb call makes up to five attempts. Each policy retry starts a new
                    // OpenDb with a fresh counter.
                    if ( tries-- < 0 )
                    {
                        Logger.LogException($"{nameof(CezdlihRepository)}.{nameof(OpenDb)} ne mogu otvoriti {_dbFullPath}", e);
                        // throw keeps the original stack trace, and a LiteException then goes on
                        // to the surrounding policy.
                        throw;
                    }
                    // Extra pause before the next attempt: 110 ms in all, counting the 10 ms sleep
                    // above.
                    Thread.Sleep(100);
                }
            }
        }
    }
}
