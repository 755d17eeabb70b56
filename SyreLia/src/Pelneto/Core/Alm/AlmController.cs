/*
 * Keeps the connection to the ALM service and the station id the program reports under. Init must
 * run first: it reads the station id from configuration and creates the ALM cache, which
 * SetAlmProxy dereferences unchecked. SetAlmProxy finds and stores a proxy. CheckAlmProxyAsync,
 * which also needs a proxy, then adopts the proxy's station id, creates and saves a temporary one
 * when that id is empty, and sends the station info. It adopts and writes whatever id the server
 * answers with. Dispose releases the proxy.
 */
#nullable enable
using Pelneto.FailureHandling;
using SyreLia;
using SyreLia.Configuration;
using SyreLia.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Pelneto.Core.Alm
{
    /// <summary>
    /// Finds the ALM server (AlmProxyFinder, the configured cytavia_alm_uri first), keeps its proxy
    /// and the ALM answer cache, and keeps the station id: registered with the server
    /// (stations_insert) when reachable, a temporary one written to local_config.ini when not.
    /// </summary>
    public class AlmController : IAlmController
    {
        private readonly ISyreLiaContext _context;
        private IAlmCacheRepository? _almCache;

        public IAlmProxy? AlmProxy { get; private set; }
        public string StationId { get; private set; } = string.Empty;

        public AlmController(ISyreLiaContext context)
        {
            _context = context;
        }

        public Result Init()
        {
            StationId = _context.UnlockManagerConfig().StationId;
            _almCache = new AlmCacheRepository(_context.Logger, _context.ManagerDataFolder, StorageConventions.EncryptWith,
                !_context.IsDontEncrypt, _context.MainCancellationToken);
            return _almCache.Init();
        }

        public async Task<Result> SetAlmProxy(IManagerConfig managerConfig)
        {
            // An empty setting gives null, so the finder has no preferred address. A non-empty but
            // malformed string makes the Uri constructor throw out of the method instead of
            // returning a failed Result.
            Uri? defaultUri = string.IsNullOrWhiteSpace(managerConfig.CytaviaAlmUri) ? null : new Uri(managerConfig.CytaviaAlmUri);
            // The current StationId is used when it is set, and the configured one otherwise.
            var finder = new AlmProxyFinder(_context.MachineGuid, string.IsNullOrWhiteSpace(StationId) ? managerConfig.StationId : StationId,
                _context.ApplicationName, _context.ApplicationVersion, logger: _context.Logger, ct: _context.MainCancellationToken);
            Result<IAlmProxy> found = await finder.FindAlmProxyAsync(_almCache!, managerConfig.AlmCacheManagerSettingsValidPeriod, defaultUri);
            if (found.Failure)
            {
                return Result.Fail(found.Error);
            }
            // The old proxy is disposed only after a new one has been found. On failure, the
            // previous proxy stays in place.
            AlmProxy?.Dispose();
            AlmProxy = found.Value;
            return Result.Ok();
        }

        public async Task<CytaviaExitStatus> CheckAlmProxyAsync(IManagerConfig managerConfig)
        {
            if (AlmProxy!.IsBlocked)
            {
                return CytaviaExitStatus.ProgramIsBlocked;
            }
            // The proxy's id replaces ours even when it is empty, and that empty case is the one
            // that triggers a temporary id.
            StationId = AlmProxy.StationId;
            if (string.IsNullOrWhiteSpace(StationId) && CreateNewStationId(managerConfig.ProgramFolder).Failure)
            {
                return CytaviaExitStatus.CantCreateTemporaryStationId;
            }
            Result<string> sent = await AlmProxy.SendStationInfoAsync(_context.MachineGuid, StationId);
            if (sent.Failure)
            {
                _context.Logger.LogError($"{nameof(CheckAlmProxyAsync)} stations_insert '{sent.Error}'");
                // A failed send is logged but not fatal. StationId keeps the current value, which
                // may be temporary.
                return CytaviaExitStatus.Ok;
            }
            // When the server answers with another id, it is adopted and written out. For example,
            // sending "T1" and getting "S9" back sets StationId to "S9" in memory even if the file
            // write fails, which is only logged.
            if (sent.Value != StationId)
            {
                StationId = sent.Value;
                WriteLocalConfig(managerConfig, managerConfig.ProgramFolder)
                    .OnFailure(r => _context.Logger.LogError($"{nameof(CheckAlmProxyAsync)} {r.Error}"));
            }
            return CytaviaExitStatus.Ok;
        }

        public Task<Result<Dictionary<string, List<ProgramSettingDTO>>>> GetManagerSettingsAsync(string settingsName, bool ignoreCache = false)
        {
            if (AlmProxy == null)
            {
                // Without a proxy, this returns a failed Result instead of throwing.
                return Task.FromResult(Result.Fail<Dictionary<string, List<ProgramSettingDTO>>>("AlmProxy nije postavljen"));
            }
            return AlmProxy.GetManagerSettingsAsync(settingsName, ignoreCache);
        }

        public Result CreateNewStationId(string programFolder)
        {
            IManagerConfig managerConfig = _context.UnlockManagerConfig();
            string previous = StationId;
            // The new id is derived from the configured station id, not from the current one.
            StationId = ManageLocalConfig.CreateNewStationId(managerConfig.StationId);
            Result written = WriteLocalConfig(managerConfig, programFolder);
            if (written.Failure)
            {
                // Restoring the previous id on a failed write keeps memory and the file in
                // agreement.
                StationId = previous;
            }
            return written;
        }

        public bool SetAlmCacheManagerSettingsValidPeriod(TimeSpan updateSettingsFromAlm)
        {
            if (AlmProxy == null)
            {
                // A period set while there is no proxy is not remembered for a later one.
                return false;
            }
            AlmProxy.AlmCacheManagerSettingsValidPeriod = updateSettingsFromAlm;
            return true;
        }

        private Result WriteLocalConfig(IManagerConfig managerConfig, string programFolder)
        {
            // The configured path wins. Otherwise the default file name is used inside
            // programFolder.
            string file = string.IsNullOrWhiteSpace(managerConfig.LocalConfigFilePath)
                ? Path.Combine(programFolder, ManagerConfigConvention.DefaultLocalConfigFile)
                : managerConfig.LocalConfigFilePath;
            // The current StationId is what gets written, so it must be set before this call.
            return ManageLocalConfig.SimpleModifyIni(file, _context.MachineGuid, StationId);
        }

        public void Dispose()
        {
            AlmProxy?.Dispose();
            // Clearing the reference makes a second Dispose do nothing, and later
            // GetManagerSettingsAsync calls fail as not set.
            AlmProxy = null;
        }
    }
}
