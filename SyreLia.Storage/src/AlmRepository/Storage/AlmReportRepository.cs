/*
 * Stores ALM event reports in LiteDB and answers the queries that decide which of them still have
 * to be sent. Every public method goes through WithCollectionAsync. It runs the work under
 * StoragePolicy, opens a fresh database with OpenDbAsync, hands the typed collection to a delegate
 * and disposes the database before returning. No connection therefore outlives a call. Exceptions
 * are logged and turned into failed Results named after the calling method. The collection a
 * report lands in is chosen from its DTO type alone.
 */
using LiteDB;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Manager;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AlmRepository.Storage
{
    /// <summary>
    /// The ALM reports waiting to be sent (and those sent, with their ALM id): one LiteDB file per
    /// week, one collection per kind (fatal, exception, problem).
    /// </summary>
    public sealed class AlmReportRepository : BaseManagerRepository, IAlmReportRepository
    {
        public AlmReportRepository(ILogger logger, string dataFolder, string password, bool encrypt, CancellationToken ct)
            : base(AlmStorageConventions.DefaultStorageName, logger, password, dataFolder, AlmStorageConventions.DefaultStorageName,
                AlmStorageConventions.DefaultPartitionInterval, AlmStorageConventions.ReportsFileType, AlmStorageConventions.DefaultMaxPartitions, encrypt, null, ct)
        {
        }

        /// <summary>
        /// Any type other than FatalEventDTO and ExceptionEventDTO goes to the problem collection.
        /// This includes ProblemEventDTO, BaseEventDTO itself and any new subclass.
        /// </summary>
        private static string CollectionName<T>() =>
            typeof(T) == typeof(FatalEventDTO) ? AlmStorageConventions.FatalCollectionName
            : typeof(T) == typeof(ExceptionEventDTO) ? AlmStorageConventions.ExceptionsCollectionName
            : AlmStorageConventions.ProblemCollectionName;

        /// <summary>
        /// The op name prefixes both the log entry and the error text. For example, op
        /// "WriteEventAsync" with exception message "x" gives the failure "WriteEventAsync x". A
        /// failure to open passes on the open error unchanged.
        /// </summary>
        private Task<Result<TResult>> WithCollectionAsync<T, TResult>(string op, Func<ILiteCollection<T>, TResult> work) where T : BaseEventDTO
        {
            return StoragePolicy.ExecuteAsync(async () =>
            {
                try
                {
                    Result<LiteDatabase> opened = await OpenDbAsync();
                    if (opened.Failure) return Result.Fail<TResult>(opened.Error);
                    // The database is disposed as soon as the delegate returns. Work must
                    // therefore finish all its reads inside the delegate, which is why the queries
                    // below materialize with ToArray there.
                    using (LiteDatabase db = opened.Value)
                    {
                        return Result.Ok(work(db.GetCollection<T>(CollectionName<T>())));
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(op, ex);
                    return Result.Fail<TResult>($"{op} {ex.Message}");
                }
            });
        }

        /// <summary>
        /// Insert returns the new document id, but that value is not passed on to the caller.
        /// LiteDB maps the Id property to the document key, so inserting an Id that already exists
        /// throws and comes back as a failure.
        /// </summary>
        public async Task<Result> WriteEventAsync<T>(T eventDTO) where T : BaseEventDTO =>
            await WithCollectionAsync<T, BsonValue>(nameof(WriteEventAsync), c => c.Insert(eventDTO));

        public async Task<Result> UpdateEventAsync<T>(T eventDTO) where T : BaseEventDTO
        {
            Result<bool> updated = await WithCollectionAsync<T, bool>(nameof(UpdateEventAsync), c => c.Update(eventDTO));
            // Update returns false when no stored document has this Id, and that becomes a failure
            // naming the id. An earlier failure is passed through as it is.
            return updated.Failure ? updated : updated.Value ? Result.Ok() : Result.Fail($"{nameof(UpdateEventAsync)} ne postoji id={eventDTO.Id}");
        }

        /// <summary>A report seen again counts one more failure and keeps the time it was last seen.</summary>
        public async Task<Result> AddOrUpdateEvent<T>(T eventDTO) where T : BaseEventDTO =>
            await WithCollectionAsync<T, bool>(nameof(AddOrUpdateEvent), c =>
            {
                // The stored copy is the one changed. Apart from FirstEventTs, the fields of the
                // incoming report are dropped when a match exists.
                T found = c.FindById(eventDTO.Id);
                // Insert returns a non-null id on success, so a new report yields true.
                if (found == null) return c.Insert(eventDTO) != null;
                found.FailCount++;
                // The new report's first time becomes the stored last time. For example, a stored
                // FailCount of 2 becomes 3, and LastEventTs takes the repeat's FirstEventTs.
                found.LastEventTs = eventDTO.FirstEventTs;
                return c.Update(found);
            });

        public Task<Result<T>> FindEventByIdAsync<T>(string id) where T : BaseEventDTO =>
            WithCollectionAsync<T, T>(nameof(FindEventByIdAsync), c => c.FindById(id));

        public Task<Result<T>> FindSimilarNotSentEventAsync<T>(T eventDTO) where T : BaseEventDTO =>
            WithCollectionAsync<T, T>(nameof(FindSimilarNotSentEventAsync), c => c.FindOne(e =>
                e.AlmId == AlmStorageConventions.NotSentMark && e.Description == eventDTO.Description && e.Context == eventDTO.Context));

        public Task<Result<T[]>> GetNotSentEventsAsync<T>(int limit = int.MaxValue, DateTimeOffset afterTs = default) where T : BaseEventDTO
        {
            // The conversion to UTC matches the database, which is opened with UtcDate set. With
            // the default afterTs, the bound is DateTime.MinValue, so every unsent report
            // qualifies.
            DateTime after = afterTs.UtcDateTime;
            return WithCollectionAsync<T, T[]>(nameof(GetNotSentEventsAsync), c =>
            {
                var found = c.Find(e => e.AlmId == AlmStorageConventions.NotSentMark && e.FirstEventTs >= after);
                // When limit equals NoLimit, the whole match is taken. Otherwise Take applies, and
                // the default int.MaxValue also takes everything, while 0 or a negative limit
                // gives an empty array. ToArray runs the query before the database is disposed.
                return (limit == AlmStorageConventions.NoLimit ? found : found.Take(limit)).ToArray();
            });
        }
    }
}
