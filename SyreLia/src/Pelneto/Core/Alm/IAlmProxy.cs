/*
 * Defines the contract for a disposable proxy that exposes server addresses and versions, a
 * station id and a block state, and fetches info, packet data and manager settings. It also sends
 * station info and returns a string result.
 */
#nullable enable
using SyreLia.Configuration;
using Pelneto.FailureHandling;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelneto.Core.Alm
{
    public interface IAlmProxy : IDisposable
    {
        Uri AlmUri { get; }
        string AlmVersion { get; }
        Uri StoreUri { get; }
        string StoreVersion { get; }
        string StationId { get; }
        bool IsBlocked { get; }
        string BlockMessage { get; }

        bool ForceNewGuid { get; }
        /// <summary>
        /// This is the only property here with a setter, so it is the one value callers can change
        /// through this interface.
        /// </summary>
        TimeSpan AlmCacheManagerSettingsValidPeriod { get; set; }

        Task<Result> GetAlmInfoAsync();
        Task<Result<Dictionary<string, string>>> GetPacketsInfoAsync();
        Task<Result<Dictionary<string, List<ProgramSettingDTO>>>> GetManagerSettingsAsync(string settingsName, bool ignoreCache = false);

        /// <summary>
        /// Takes the machine guid and the station id as separate strings, and returns a string
        /// wrapped in a Result.
        /// </summary>
        Task<Result<string>> SendStationInfoAsync(string machineGuid, string stationId);
    }
}
