/*
 * Gives the manager's LiteDB stores what they share on top of RepositoryBase: a retry policy, the
 * cancellation token and a way to open the partition database. Subclasses run each storage call
 * under StoragePolicy and get a new LiteDatabase from OpenDbAsync on every operation. Each
 * subclass owns that database and must dispose it.
 */
using LiteDB;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Storage;
using Polly;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelneto.Manager
{
    /// <summary>
    /// Base of the manager's partitioned LiteDB stores: the partitioned repository with the retry
    /// policy and cancellation token every store of the manager reads and writes through.
    /// </summary>
    public interface IBaseManagerRepository
    {
        string PartitionIntervalName { get; }
    }

    public class BaseManagerRepository : RepositoryBase, IBaseManagerRepository
    {
        protected readonly AsyncPolicy StoragePolicy;
        protected readonly CancellationToken Ct;

        public string PartitionIntervalName => PartitionInterval;

        public BaseManagerRepository(string repoName, ILogger logger, string password, string dataFolder, string fileNamePrefix,
            string partitionInterval, string fileType, int keepMaxPartitions, bool encrypt, AsyncPolicy storagePolicy, CancellationToken ct)
            : base(repoName, logger, password, dataFolder, fileNamePrefix, partitionInterval, fileType, keepMaxPartitions, encrypt, true)
        {
            // A policy passed in replaces this default entirely. The default retries only
            // LiteException, MaxRetries times with a fixed wait, and lets any other exception
            // through at once.
            StoragePolicy = storagePolicy ?? Policy.Handle<LiteException>().WaitAndRetryAsync(SyreLia.Storage.StorageConventions.MaxRetries,
                _ => TimeSpan.FromMilliseconds(SyreLia.Storage.StorageConventions.WaitOnError));
            Ct = ct;
        }

        /// <summary>
        /// This runs synchronously and returns a completed task. Cancellation is checked only
        /// before opening, so a token cancelled during an operation does not stop it.
        /// </summary>
        protected Task<Result<LiteDatabase>> OpenDbAsync()
        {
            if (Ct.IsCancellationRequested)
                return Task.FromResult(Result.Fail<LiteDatabase>("CancellationRequested"));
            try
            {
                // With UtcDate set, dates are read back as UTC, and callers compare against UTC
                // values.
                return Task.FromResult(Result.Ok(new LiteDatabase(_connectionString) { UtcDate = true }));
            }
            catch (Exception ex)
            {
                string error = $"{RepoName}.OpenDbAsync ne mogu otvoriti {_dbFullPath}";
                Logger.LogException(error, ex);
                return Task.FromResult(Result.Fail<LiteDatabase>(error));
            }
        }
    }
}
