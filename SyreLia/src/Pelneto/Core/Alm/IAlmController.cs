/*
 * Defines the contract for a disposable controller that owns an IAlmProxy and a station id, and
 * sets up, checks and queries that proxy. SetAlmProxy and CheckAlmProxyAsync both take an
 * IManagerConfig; the manager-settings lookup returns, inside a Result, lists of ProgramSettingDTO
 * grouped under string keys. Implementations are not shown, so the order in which calls must be
 * made is not fixed here.
 */
#nullable enable

using SyreLia.Configuration;
using Pelneto.FailureHandling;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelneto.Core.Alm
{
    public interface IAlmController : IDisposable
    {
        IAlmProxy AlmProxy { get; }
        string StationId { get; }

        Result Init();

        Task<Result> SetAlmProxy(IManagerConfig managerConfig);

        Task<CytaviaExitStatus> CheckAlmProxyAsync(IManagerConfig managerConfig);
        /// <summary>
        /// ignoreCache is false unless the caller passes it. The signature matches
        /// IAlmProxy.GetManagerSettingsAsync, so an implementation can hand the call straight on.
        /// </summary>
        Task<Result<Dictionary<string, List<ProgramSettingDTO>>>> GetManagerSettingsAsync(string settingsName, bool ignoreCache = false);
        Result CreateNewStationId(string programFolder);
        /// <summary>
        /// Reports its outcome as a bool rather than a Result, unlike the other operations here.
        /// </summary>
        bool SetAlmCacheManagerSettingsValidPeriod(TimeSpan updateSettingsFromAlm);
    }
}
