/*
 * Defines the contract for locating an IAlmProxy. It exposes the machine, station and application
 * identity strings alongside the lookup call.
 */
#nullable enable
using SyreLia.Storage;
using Pelneto.FailureHandling;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelneto.Core.Alm
{
    public interface IAlmProxyFinder
    {
        string MachineGuid { get; }
        string StationId { get; }
        string ApplicationName { get; }
        string ApplicationVersion { get; }
        string AlmVersion { get; }

        /// <summary>
        /// Both server arguments are nullable and default to null, so callers may pass only the
        /// cache repository and the validity period.
        /// </summary>
        Task<Result<IAlmProxy>> FindAlmProxyAsync(IAlmCacheRepository almCache, TimeSpan almCacheManagerSettingsValidPeriod, Uri? defaultTopServerUri = null, List<Uri>? topServersUri = null);
    }
}
