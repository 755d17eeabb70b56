/*
 * Keeps a LiteDB cache of responses keyed by machine GUID and setting name, along with one station
 * record per machine GUID. Every operation runs inside StoragePolicy.ExecuteAsync and opens its
 * own database through OpenDbAsync. It disposes that database before returning, so calls share no
 * open handle. Writing a setting first makes sure a station row exists for the machine, then
 * inserts the cache row. Reads return the newest cache row for the pair. Exceptions are logged and
 * turned into failed Results rather than rethrown.
 */
using Pelneto.FailureHandling;
using Pelneto.Manager;
using Pelneto.Storage;
using LiteDB;

using System;

using System.Linq;
using System.Threading.Tasks;


#pragma warning disable 1591
#pragma warning disable 1570
namespace SyreLia.Storage
{
    public class AlmCacheRepository : BaseManagerRepository, IAlmCacheRepository
    {
        /// <summary>
        /// Passes the storage name, partition interval, file type, partition limit and encryption
        /// flag from StorageConventions to the base repository, which supplies OpenDbAsync,
        /// StoragePolicy and Logger.
        /// </summary>
        public AlmCacheRepository(Pelneto.Log.ILogger logger, string dataFolder, string password, bool encrypt, System.Threading.CancellationToken ct)
            : base(StorageConventions.AlmCacheStorageName, logger, password, dataFolder, StorageConventions.AlmCacheStorageName,
                StorageConventions.DefaultPartitionInterval, StorageConventions.AlmCacheFileType, StorageConventions.DefaultMaxPartitions, encrypt, null, ct)
        {
        }

        /// <summary>
        /// Looks up a station by its document id in the "station" collection. A missing document
        /// gives a failed Result, not null.
        /// </summary>
        private async Task<Result<AlmStationDTO>> ReadStationByIdAsync(string id)
        {
            try
            {
                return await StoragePolicy.ExecuteAsync<Result<AlmStationDTO>>(async () =>
                {
                    // A failure to open the database is passed on with the open error, and no
                    // collection is touched.
                    Result<LiteDatabase> k = await OpenDbAsync();
                    if (k.Failure) return Result.Fail<AlmStationDTO>(k.Error);
                    using (LiteDatabase db = k.Value)
                    {
                        var AlmstationCollection = db.GetCollection<AlmStationDTO>("station");
                        AlmStationDTO AlmStationDTO = AlmstationCollection.FindById(id);
                        return AlmStationDTO != null ? Result.Ok(AlmStationDTO) : Result.Fail<AlmStationDTO>($"ReadStationByGuidAsync Ne postoji id={id}");
                    }
                }
                );

            }
            catch (Exception ex)
            {
                // The method name and id are used as the log context and also prefixed to the
                // returned error message.
                string m = $"ReadStationByIdAsync(id={id})";
                Logger.LogException(m, ex);
                return Result.Fail<AlmStationDTO>(m + " " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the first station whose MachineGuid matches. When several rows share a GUID,
        /// FindOne returns only one of them.
        /// </summary>
        private async Task<Result<AlmStationDTO>> ReadStationByGuidAsync(string machineGuid, int limit=1)
        {
            try
            {
                return await StoragePolicy.ExecuteAsync<Result<AlmStationDTO>>(async () =>
                {
                    Result<LiteDatabase> k = await OpenDbAsync();
                    if (k.Failure) return Result.Fail<AlmStationDTO>(k.Error);
                    using (LiteDatabase db = k.Value)
                    {
                        var AlmstationCollection = db.GetCollection<AlmStationDTO>("station");
                        AlmStationDTO AlmStationDTO = AlmstationCollection.FindOne(x => x.MachineGuid == machineGuid);
                        return AlmStationDTO != null ? Result.Ok(AlmStationDTO) : Result.Fail<AlmStationDTO>($"ReadStationByGuidAsync Ne postoji machineGuid={machineGuid}");
                    }
                }
                );
                
            }
            catch (Exception ex)
            {
                string m = $"ReadStationByGuidAsync(machineGuid={machineGuid})";
                Logger.LogException(m, ex);
                return Result.Fail<AlmStationDTO>(m + " " + ex.Message);
            }
        }

        /// <summary>
        /// Inserts a new station row stamped with the current UTC time. It does not check for an
        /// existing row itself; callers check first.
        /// </summary>
        private async Task<Result> WriteStationAsync(string stationId, string machineGuid)
        {
            try
            {
                AlmStationDTO AlmStationDTOInsert = new AlmStationDTO()
                {
                    StationId = stationId,
                    MachineGuid = machineGuid,
                    CreatedTs = DateTime.UtcNow
                };

                return await StoragePolicy.ExecuteAsync<Result>(async () =>
                {
                    Result<LiteDatabase> k = await OpenDbAsync();
                    if (k.Failure) return Result.Fail<AlmStationDTO>(k.Error);
                    using (LiteDatabase db = k.Value)
                    {
                        // The insert runs inside an explicit transaction, so it reaches the file
                        // only after Commit.
                        db.BeginTrans();

                        var orSettingsCollection = db.GetCollection<AlmStationDTO>("station");
                        
                        orSettingsCollection.Insert(AlmStationDTOInsert);
                     

                        db.Commit();

                        db.Checkpoint(); // flush the log into the database file
                        return Result.Ok();
                    }
                }
                );

            }

            catch (Exception ex)
            {
                string m = $"WriteStationAsync(stationId={stationId} machineGuid={machineGuid})";
                Logger.LogException(m, ex);
                return Result.Fail<AlmStationDTO>(m + " " + ex.Message);
            }
        }

        /// <summary>
        /// Inserts a new cache row on every call rather than updating an earlier one. A station row
        /// is created first if the GUID is unknown.
        /// </summary>
        public async Task<Result> WriteManagerSettingsDTOAsync(string settingsName, string stationId,string machineGuid, string json)
        {

            
            // Any lookup failure counts as "station missing", including an open or storage error.
            // In that case a station write is attempted.
            Result<AlmStationDTO> storedStation = await ReadStationByGuidAsync(machineGuid);
            if (storedStation.Failure)
            {
                // The result of this write is discarded, so a failed station insert does not stop
                // the cache row from being written.
                await WriteStationAsync(stationId, machineGuid);
            }

            try
            {
                // CreatedTs is the field the reader sorts on, so each later write supersedes
                // earlier ones for the same setting and machine.
                AlmCacheDTO AlmDTOInsert = new AlmCacheDTO()
                {                    
                    MachineGuid = machineGuid,
                    SettingName = settingsName,
                    AlmResponse = json,
                    CreatedTs = DateTime.UtcNow
                };


                return await StoragePolicy.ExecuteAsync<Result>(async () =>
                {
                    Result<LiteDatabase> k = await OpenDbAsync();
                    if (k.Failure) return Result.Fail<AlmStationDTO>(k.Error);
                    using (LiteDatabase db = k.Value)
                    {
                        db.BeginTrans();

                        var orSettingsCollection = db.GetCollection<AlmCacheDTO>("cache");

                        orSettingsCollection.Insert(AlmDTOInsert);

                        db.Commit();
                        db.Checkpoint(); // flush the log into the database file
                        return Result.Ok();
                    }

                }
                );

            }
            catch (Exception ex)
            {
                // The log context includes the full json payload as well as the identifiers.
                string m = $"WriteManagerSettingsDTOAsync(settingsName={settingsName} stationId={stationId} machineGuid={machineGuid} json={json})";
                Logger.LogException(m, ex);
                return Result.Fail(m + " " + ex.Message);
            }

        }

        /// <summary>
        /// stationId plays no part in the query; it only appears in messages. Matching is on
        /// settingsName and machineGuid alone.
        /// </summary>
        public async Task<Result<AlmCacheDTO>> ReadManagerSettingsDTOAsync(string settingsName, string stationId, string machineGuid)
        {

        
                try
            {
                return await StoragePolicy.ExecuteAsync<Result<AlmCacheDTO>>(async () =>
                {
                    Result<LiteDatabase> k = await OpenDbAsync();
                    if (k.Failure) return Result.Fail<AlmCacheDTO>(k.Error);
                    using (LiteDatabase db = k.Value)
                    {

                        var orSettingsCollection = db.GetCollection<AlmCacheDTO>("cache");

                        // Sorting by CreatedTs descending and taking one row picks the latest
                        // entry. For example, rows written at 10:00 and 10:05 for the same pair
                        // return the 10:05 row.
                        AlmCacheDTO AlmCacheDTO =
                            orSettingsCollection.Query().OrderByDescending(x => x.CreatedTs).Where(x => x.SettingName == settingsName && x.MachineGuid == machineGuid).Limit(1).FirstOrDefault();

                        // Having no matching row is reported as a failed Result, carrying all
                        // three arguments in the message.
                        return AlmCacheDTO != null ? Result.Ok(AlmCacheDTO) : Result.Fail<AlmCacheDTO>($"ReadManagerSettingsDTOAsync(settingsName={settingsName} stationId={stationId} machineGuid={machineGuid}) Ne postoji.");
                    }
                }
                );

            }
            catch (Exception ex)
            {
                // Exceptions thrown through StoragePolicy end here and are logged. The caller sees
                // a failed Result with this context and the exception text.
                string m = $"ReadManagerSettingsDTOAsync(settingsName={settingsName} stationId={stationId} machineGuid={machineGuid})";
                Logger.LogException(m, ex);
                return Result.Fail<AlmCacheDTO>(m + " " + ex.Message);
            }

        }


    }



}
