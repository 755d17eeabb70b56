/*
 * Declares a cache store that writes manager settings as JSON and reads them back as an
 * AlmCacheDTO, keyed by settings name, station id and machine GUID.
 */
using Pelneto.FailureHandling;
using Pelneto.Manager;
using Pelneto.Storage;
using System.Threading.Tasks;

namespace SyreLia.Storage;

public interface IAlmCacheRepository : IBaseManagerRepository, IRepositoryBase
{
  Task<Result> WriteManagerSettingsDTOAsync(string settingsName, string stationId, string machineGuid, string json);
  Task<Result<AlmCacheDTO>> ReadManagerSettingsDTOAsync(string settingsName, string stationId, string machineGuid);
}
