/*
 * Builds an AlmProxy for each candidate address in turn and returns the first one whose info
 * request succeeds. FindAlmProxyAsync sets the order: it starts from the caller's list or a copy
 * of the convention list, then moves a preferred address to the front. GetAlmInfoFromUriAsync
 * makes one attempt and disposes the proxy when it fails, so only the returned proxy stays alive.
 * The cancellation token and logger given at construction pass into every proxy created.
 */
using Pelneto.FailureHandling;
using Pelneto.Log;
using SyreLia.Storage;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelneto.Core.Alm
{
    public class AlmProxyFinder : IAlmProxyFinder
    {
       
        public string MachineGuid { get; }
        public string StationId { get; }
        public string ApplicationName { get; }
        public string ApplicationVersion { get; }
        public string AlmVersion { get; }
        private CancellationToken _ct;
        private readonly ILogger _logger;
        public AlmProxyFinder(string machineGuid, string stationId, string applicationName ,
            string applicationVersion, string almVersion = "1.0.0", ILogger logger = null, CancellationToken ct = default)
        {
            MachineGuid = machineGuid;
            StationId = stationId;
            ApplicationName = applicationName;
            ApplicationVersion = applicationVersion;
            AlmVersion = almVersion;
            _logger = logger;
            // A missing logger becomes a NullLogger, so later LogDebug calls need no null check.
            if (logger == null)
            {
                _logger = new NullLogger();
            }
            _ct = ct;
        }

       

        private async Task<Result<IAlmProxy>> GetAlmInfoFromUriAsync(Uri cytaviaAlmUri, IAlmCacheRepository almCache, TimeSpan almCacheManagerSettingsValidPeriod)
        {
            var almProxy = new AlmProxy(
                StationId,  MachineGuid, cytaviaAlmUri, AlmVersion, WebHelper.CreateUserAgent(ApplicationName, ApplicationVersion),
                almCache, _logger, _ct
                )
            {
                AlmCacheManagerSettingsValidPeriod = almCacheManagerSettingsValidPeriod
            };

            Result getAlmInfo = await almProxy.GetAlmInfoAsync();
            if (getAlmInfo.Failure)
            {
                // A failed proxy is disposed here because the caller only receives the error text.
                almProxy.Dispose();
                return Result.Fail<IAlmProxy>(
                    $"{nameof(GetAlmInfoFromUriAsync)} uri={cytaviaAlmUri}  '{getAlmInfo.Error}'"
                    );
            }

            return Result.Ok(almProxy as IAlmProxy);
        }


        public async Task<Result<IAlmProxy>> FindAlmProxyAsync(
            IAlmCacheRepository almCache, TimeSpan almCacheManagerSettingsValidPeriod,
            Uri defaultTopServerUri = null, List<Uri> topServersUri = null)
        {
            if (topServersUri == null)
            {
                 // Copies the shared list so the reordering below never changes the static
                 // default.
                 topServersUri = new List<Uri>(AlmProxyConventions.AlmProxyList);
            }
              
            // A list passed in by the caller is reordered in place.
            if (defaultTopServerUri != null)
            {
                // Uri's == compares by value. For example, with [A, B, C] and default C the index
                // is 2, giving [C, A, B]; an absent D gives [D, A, B, C]; index 0 leaves the order
                // as it is.
                int index = topServersUri.FindIndex(x => x == defaultTopServerUri);
                if (index == -1)
                {
                    topServersUri.Insert(0, defaultTopServerUri);
                }
                else if (index > 0)
                {
                    topServersUri.Remove(defaultTopServerUri);
                    topServersUri.Insert(0, defaultTopServerUri);
                }
            }
          


            foreach (var cytaviaAlmUri in topServersUri)
            {
                Result<IAlmProxy> getProxy = await GetAlmInfoFromUriAsync(cytaviaAlmUri, almCache, almCacheManagerSettingsValidPeriod);
                if (getProxy.Success)
                {
                    return getProxy;
                }
                // Failures are only logged at debug level, and the loop moves on to the next
                // address.
                _logger.LogDebug(getProxy.Error);
            }
            return Result.Fail<IAlmProxy>(
                $"FindAlmProxyAsync nijedan AlmProxy nije dostupan"
                );
        }
    }
}
