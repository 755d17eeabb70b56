/*
 * Acts as a client for a remote ALM service for one station. It fetches service info, the packet
 * list and manager settings, and registers stations, all through JSON POSTs over one owned
 * HttpClient. Each public call builds its URI from the current AlmUri and AlmVersion, serializes a
 * request DTO, checks the shared cancellation token, then sends the POST inside a Polly policy
 * that retries only HttpRequestException. A response counts only if it has status 200 and the
 * X-aplilegion header, and every failure is returned as a failed Result instead of being thrown.
 * GetAlmInfoAsync and GetManagerSettingsAsync change shared state (StationId, versions, URIs,
 * block flags), and every later call uses whatever they set.
 */
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using SyreLia.Infrastructure;
using SyreLia.Storage;
using Newtonsoft.Json;
using Polly;
using Polly.Contrib.WaitAndRetry;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Pelneto.Core.Alm
{
    //per StationId
    public class AlmProxy : IAlmProxy, IDisposable
    {
        /// <summary>
        /// Key under which GetPacketsInfoAsync adds the raw response JSON next to the parsed
        /// packets. Because that uses Dictionary.Add, a packet with this same name makes Add throw,
        /// and the outer catch turns the throw into a failed result.
        /// </summary>
        public const string RawResultKey = "json";

        /// <summary>
        /// Never null after construction, because a null logger argument is replaced by a
        /// NullLogger.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Sent in every request built from instance state, and part of the manager-settings cache
        /// key together with settingsName and StationId.
        /// </summary>
        private readonly string _machineGuid;
        private readonly string _userAgent;
        private readonly IAlmCacheRepository _almCache;
        /// <summary>
        /// One token shared by every request. It is checked before each call starts and also passed
        /// to PostAsync, so a cancellation during a request surfaces as an exception that the
        /// general catch turns into a failed result.
        /// </summary>
        private readonly CancellationToken _ct;

        private readonly HttpClient _httpClient;
        /// <summary>
        /// Set once by Dispose(bool) so that a second Dispose call does nothing.
        /// </summary>
        private bool _almProxyDisposed;

        /// <summary>
        /// Each of the four endpoints has its own policy, so a caller can replace one endpoint's
        /// retry behaviour without changing the others.
        /// </summary>
        private readonly IAsyncPolicy<Result> _almInfoPolicy;
        private readonly IAsyncPolicy<Result<Dictionary<string, string>>> _packetsInfoPolicy;
        private readonly IAsyncPolicy<Result<Dictionary<string, List<ProgramSettingDTO>>>> _settingsPolicy;
        private readonly IAsyncPolicy<Result<string>> _sendPolicy;

        /// <summary>
        /// Base address for every endpoint URI built below, so when GetAlmInfoAsync replaces it,
        /// all later calls go to the new host.
        /// </summary>
        public Uri AlmUri { get; private set; }
        public string AlmVersion { get; private set; }
        /// <summary>
        /// Starts equal to AlmUri and changes only when the server returns both addresses. No
        /// request in this class uses it.
        /// </summary>
        public Uri StoreUri { get; private set; }
        public string StoreVersion { get; private set; }
        /// <summary>
        /// Can be replaced by the server's reply in GetAlmInfoAsync or GetManagerSettingsAsync.
        /// Requests built afterwards carry the new value.
        /// </summary>
        public string StationId { get; private set; }
        /// <summary>
        /// Reset on every successful GetAlmInfoAsync response. When true, that call returns Ok
        /// before versions or URIs are updated, so callers must check this flag and not only the
        /// Result.
        /// </summary>
        public bool IsBlocked { get; private set; }
        public string BlockMessage { get; private set; }
        /// <summary>
        /// Copied from the server only when the station is not blocked.
        /// </summary>
        public bool ForceNewGuid { get; private set; }
        /// <summary>
        /// Not set by the constructor, so it defaults to TimeSpan.Zero. The cache check subtracts 5
        /// seconds from it, which makes the limit negative, so no cached settings are used until a
        /// positive period is assigned.
        /// </summary>
        public TimeSpan AlmCacheManagerSettingsValidPeriod { get; set; }

        public AlmProxy(string stationId,
            string machineGuid,
            Uri almUri,
            string almVersion,
            string userAgent,
            IAlmCacheRepository almCache,
            ILogger logger,
            CancellationToken ct,
            IAsyncPolicy<Result> almInfoPolicy = null,
            IAsyncPolicy<Result<Dictionary<string, string>>> packetsInfoPolicy = null,
            IAsyncPolicy<Result<Dictionary<string, List<ProgramSettingDTO>>>> settingsPolicy = null,
            IAsyncPolicy<Result<string>> sendPolicy = null)
        {

            // A null logger gets a no-op logger so that the many log calls below never need a null
            // check.
            if (logger == null)
            {
                logger = new NullLogger();
            }
            StationId = stationId;
            _machineGuid = machineGuid;

            // Both addresses and both versions start from the same values and can diverge only
            // after GetAlmInfoAsync returns separate addresses.
            AlmUri = StoreUri = almUri;
            AlmVersion = StoreVersion = almVersion;
            _userAgent = userAgent;
            _logger = logger;
            _almCache = almCache;
            _ct = ct;

            // Decorrelated jitter with a median first delay of 200 ms and two retries, so a
            // request is tried at most three times. Non-200 replies come back as Result values,
            // not exceptions, so they are never retried by these defaults.
            var delay = Backoff.DecorrelatedJitterBackoffV2(TimeSpan.FromMilliseconds(200), 2);

            // A null argument gets the default policy. A policy the caller passes in is used as
            // given.
            if (almInfoPolicy == null)
            {
                almInfoPolicy = Policy<Result>
                    .Handle<HttpRequestException>()
                    .WaitAndRetryAsync(delay);
            }
            _almInfoPolicy = almInfoPolicy;

            if (packetsInfoPolicy == null)
            {
                packetsInfoPolicy = Policy<Result<Dictionary<string, string>>>
                    .Handle<HttpRequestException>()
                    .WaitAndRetryAsync(delay);
            }
            _packetsInfoPolicy = packetsInfoPolicy;

            if (settingsPolicy == null)
            {
                settingsPolicy = Policy<Result<Dictionary<string, List<ProgramSettingDTO>>>>
                    .Handle<HttpRequestException>()
                    .WaitAndRetryAsync(delay);
            }
            _settingsPolicy = settingsPolicy;

            if (sendPolicy == null)
            {
                sendPolicy = Policy<Result<string>>
                    .Handle<HttpRequestException>()
                    .WaitAndRetryAsync(delay);
            }
            _sendPolicy = sendPolicy;

            // The 15-second timeout surfaces as a cancellation exception, not an
            // HttpRequestException. The default policies therefore do not retry it, and the
            // general catch reports its message.
            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(15)
            };
            // The User-Agent and Accept: application/json headers are set once here and sent with
            // every request from this client.
            _httpClient.DefaultRequestHeaders.Add("User-Agent", _userAgent);
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public async Task<Result> GetAlmInfoAsync()
        {
            string op = nameof(AlmProxy) + '.' + nameof(GetAlmInfoAsync);

            // The URI is built from the current AlmUri and AlmVersion, so it reflects any earlier
            // server-driven change. If building fails, no request is made.
            var uriResult = CreateGetInfoUri();
            if(uriResult.Failure)
            {
                return Result.Fail(uriResult.Error);
            }
            Uri uri = uriResult.Value;
            var req = CreateAlmInfoRequest();
            // The body is serialized once, outside the policy, so every retry sends the same JSON
            // even if StationId changes meanwhile. Only the StringContent is recreated on each
            // attempt.
            string jsonData = JsonConvert.SerializeObject(req);

            // Checked after the request is prepared and before any network traffic.
            if (_ct.IsCancellationRequested)
            {
                return Result.Fail("CancellationRequested");
            }

            // The policy already retries HttpRequestException. If the retries run out, the last
            // such exception lands in the first catch, which formats it with
            // HandleHttpRequestException. Any other exception, such as a timeout, cancellation or
            // JSON error, goes to the general catch as its message.
            try
            {
                return await _almInfoPolicy.ExecuteAsync(async () =>
                {
                    var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                    using (new HttpsHelper(_logger, true))
                    {
                        _logger.LogInfo($"{op} before calling '{uri}'");

                        var response = await _httpClient.PostAsync(uri, content, _ct).ConfigureAwait(false);

                        // Any status other than 200, including other 2xx codes, is a failure. The
                        // status name, for example "NotFound", becomes the error text.
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            _logger.LogError($"{op} response.StatusCode={response.StatusCode}");
                            return Result.Fail<Dictionary<string, string>>(response.StatusCode.ToString());
                        }

                        // A 200 reply without this header is rejected before the body is read.
                        if (response.Headers.Contains("X-aplilegion") == false)
                        {
                            string msg = op + " response.Headers missing X-aplilegion";
                            _logger.LogError(msg);
                            return Result.Fail<Dictionary<string, string>>(msg);
                        }

                        string jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        _logger.LogDebug2(op + " result: '" + jsonResult + "'");
                        var r = JsonConvert.DeserializeObject<AlmInfoDTO>(jsonResult);

                        string newStationId = r.StationId;
                        // Obavezn je da se StationId promjeni ukoliko je server dao drugačiji od onog s kojim je primio
                        if (!string.IsNullOrWhiteSpace(newStationId) && newStationId != StationId)
                        {
                            _logger.LogInfo(op + " Postavljam stationId=" + newStationId);
                            StationId = newStationId;
                        }

                        // The block state is cleared first, so an old message never outlives a
                        // reply that is no longer blocked.
                        BlockMessage = string.Empty;
                        IsBlocked = r.IsBlocked;
                        // A blocked reply returns Ok right away. ForceNewGuid, the versions and
                        // the URIs keep their previous values.
                        if (IsBlocked)
                        {
                            BlockMessage = r.BlockMessage;
                            string errFinal = op + " StationId=" + StationId + " is blocked";
                            if (!string.IsNullOrWhiteSpace(BlockMessage))
                            {
                                errFinal += " message:\n" + BlockMessage;
                            }
                            _logger.LogInfo(errFinal);
                            return Result.Ok();
                        }

                        // The versions are taken from the server before the addresses are checked.
                        // They stay updated even if an address below is blank or invalid.
                        ForceNewGuid = r.ForceNewGuid;
                        AlmVersion = r.AlmVersion;
                        StoreVersion = r.StoreVersion;

                        // If either address is blank, both URIs stay as they were. The new
                        // versions still apply, and AlmVersion is used in every later URI.
                        if (string.IsNullOrWhiteSpace(r.AlmAddress) || string.IsNullOrWhiteSpace(r.StoreAddress))
                        {
                            _logger.LogInfo($"{op}"
                                + $" StoreUri={StoreUri} (StoreVersion={StoreVersion})"
                                + $" AlmUri={AlmUri} (AlmVersion={AlmVersion})");
                            return Result.Ok();
                        }

                        // A bare address gets https as its scheme. If it cannot be parsed, the
                        // failure is returned and StoreUri is left unchanged.
                        var a = WebHelper.CreateUri(r.AlmAddress, "https");
                        if(a.Failure)
                        {
                            _logger.LogError(op + " (StoreVersion=" + StoreVersion + ") AlmAddress=" + r.AlmAddress + " (AlmVersion=" + AlmVersion + ")");
                            return a;
                        }
                        AlmUri = a.Value;

                        // By this point AlmUri has already been replaced. If the store address is
                        // invalid, the proxy is left with the new AlmUri and the old StoreUri.
                        var s = WebHelper.CreateUri(r.StoreAddress, "https");
                        if(s.Failure)
                        {
                            _logger.LogError($"{op}"
                                + $" StoreAddress={r.StoreAddress} (StoreVersion={StoreVersion})"
                                + $" AlmUri={AlmUri} (AlmVersion={AlmVersion})");
                            return s;
                        }
                        StoreUri = s.Value;

                        _logger.LogInfo($"{op}"
                            + $" result:"
                            + $" StoreUri={StoreUri} (StoreVersion={StoreVersion})"
                            + $" AlmUri={AlmUri} (AlmVersion={AlmVersion})");
                        return Result.Ok();
                    }
                });
            }
            catch (HttpRequestException hex)
            {
                // očekivane mrežne greške
                return Result.Fail(hex.HandleHttpRequestException());
            }
            catch (Exception ex)
            {
                // nepredviđene greške :)
                return Result.Fail(ex.Message);
            }
        }

        public async Task<Result<Dictionary<string, string>>> GetPacketsInfoAsync()
        {
            string op = nameof(AlmProxy) + '.' + nameof(GetPacketsInfoAsync);

            // Same request body as GetAlmInfoAsync: the current StationId and the machine GUID.
            var uriResult = CreateGetPacketsUri();
            if (uriResult.Failure)
            {
                return Result.Fail<Dictionary<string, string>>(uriResult.Error!);
            }

            var uri = uriResult.Value;
            var req = CreateAlmInfoRequest();
            string jsonData = JsonConvert.SerializeObject(req);

            if (_ct.IsCancellationRequested)
            {
                return Result.Fail<Dictionary<string, string>>("CancellationRequested");
            }

            try
            {
                return await _packetsInfoPolicy.ExecuteAsync(async () =>
                {
                    var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                    using (new HttpsHelper(_logger, true)) // privremeno zaobilaženje HtppsSertifikata na backendu
                    {
                        _logger.LogInfo($"{op} before calling '{uri}'");

                        var response = await _httpClient.PostAsync(uri, content, _ct).ConfigureAwait(false);

                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            _logger.LogError($"{op} response.StatusCode={response.StatusCode}");
                            return Result.Fail<Dictionary<string, string>>(response.StatusCode.ToString());
                        }

                        if (response.Headers.Contains("X-aplilegion") == false)
                        {
                            string err = op + " response.Headers missing X-aplilegion";
                            _logger.LogError(err);
                            return Result.Fail<Dictionary<string, string>>(err);
                        }

                        string jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        _logger.LogDebug2(op + " result: '" + jsonResult + "'");
                        var r = JsonConvert.DeserializeObject<PacketInfo>(jsonResult);

                        // A missing Packets array is a failure. An empty array gives a dictionary
                        // holding only the raw JSON entry.
                        if (r.Packets == null)
                        {
                            return Result.Fail<Dictionary<string, string>>($"Nema podataka o paketima");
                        }
                        else
                        {
                            Dictionary<string, string> packetsDict = ParsePackets(r.Packets);
                            packetsDict.Add(RawResultKey, jsonResult);
                            return Result.Ok(packetsDict);
                        }
                    }
                });
            }
            catch (HttpRequestException hex)
            {
                // očekivane mrežne greške
                return Result.Fail<Dictionary<string, string>>(hex.HandleHttpRequestException());
            }
            catch (Exception ex)
            {
                // nepredviđene greške :)
                return Result.Fail<Dictionary<string, string>>(ex.Message);
            }
        }

        /// <summary>
        /// Splits each "name=value" entry on '='. For example, "core=12" gives key core with value
        /// 12. An entry with no '=' or with more than one, such as "a=b=c", is logged and skipped.
        /// For a duplicate name, the later value wins.
        /// </summary>
        private Dictionary<string, string> ParsePackets(string[] packets)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            for (int i = 0; i < packets.Length; i++)
            {
                string s = packets[i];
                string[] parts = s.Split('=');
                if (parts.Length != 2)
                {
                    _logger.LogError("ParsePackets ignoriram nekorektan format '" + s + "'");
                    continue;
                }
                string packetName = parts[0];
                string packetValue = parts[1];
                d[packetName] = packetValue;
            }
            return d;
        }

        public async Task<Result<Dictionary<string, List<ProgramSettingDTO>>>> GetManagerSettingsAsync(string settingsName, bool ignoreCache = false)
        {
            string op = nameof(AlmProxy) + '.' + nameof(GetManagerSettingsAsync);

            // With ignoreCache set, the cache is neither read nor consulted, but a successful
            // network reply below still writes it.
            if (!ignoreCache)
            {
                //read from cache
                var cachedResult = await _almCache.ReadManagerSettingsDTOAsync(settingsName, StationId, _machineGuid);
                if (cachedResult.Success)
                {
                    var rec = cachedResult.Value;
                    var cacheValidPeriodLessDelta = TimeSpan.FromSeconds(5); // npr. 5s,  kako bi izbjegli greške sa vremenima jer se jedno vrijeme zapisuje prije, a drugo u trenutku izvršavanja upita
                    // The limit is the valid period minus 5 s. For example, with a 10-minute
                    // period, a record 9 min 56 s old fails 9:56 < 9:55 and is fetched again.
                    bool cacheIsOk = DateTime.UtcNow - rec.CreatedTs < AlmCacheManagerSettingsValidPeriod - cacheValidPeriodLessDelta;
                    if (cacheIsOk)
                    {
                        string cachedJson = rec.AlmResponse;
                        _logger.LogDebug2(op + " result: '" + cachedJson + "'");
                        var cachedResponseDTO = JsonConvert.DeserializeObject<ManagerSettingsResponseWrapperDTO>(cachedJson);
                        // Cached JSON that deserializes to null is treated like a miss, and the
                        // settings are fetched from the server.
                        if (cachedResponseDTO != null)
                        {
                            _logger.LogInfo(op + " from cache OK CacheValidPeriod=" + AlmCacheManagerSettingsValidPeriod);
                            return Result.Ok(cachedResponseDTO.Settings);
                        }
                    }
                    else
                    {
                        _logger.LogDebug2(op + " cache expired:"
                            + " CreatedTs=" + rec.CreatedTs
                            + " validPeriod=" + AlmCacheManagerSettingsValidPeriod);
                    }
                }
            }

            var uriResult = CreateGetManagerSettingsUri();
            if (uriResult.Failure)
            {
                return Result.Fail<Dictionary<string, List<ProgramSettingDTO>>>(uriResult.Error!);
            }
            var uri = uriResult.Value;
            // The debug flag is always false here, so the request always carries "0".
            var req = CreateManagerSettingsRequest(settingsName, false);
            string jsonData = JsonConvert.SerializeObject(req);

            if (_ct.IsCancellationRequested)
            {
                return Result.Fail<Dictionary<string, List<ProgramSettingDTO>>>("CancellationRequested");
            }

            try
            {
                return await _settingsPolicy.ExecuteAsync(async () =>
                {
                    var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                    using (new HttpsHelper(_logger, true))
                    {
                        _logger.LogDebug2($"{op} before calling '{uri}'");

                        var response = await _httpClient.PostAsync(uri, content, _ct).ConfigureAwait(false);

                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            _logger.LogError($"{op} response.StatusCode={response.StatusCode}");
                            return Result.Fail<Dictionary<string, List<ProgramSettingDTO>>>(response.StatusCode.ToString());
                        }

                        if (response.Headers.Contains("X-aplilegion") == false)
                        {
                            string err = op + " response.Headers missing X-aplilegion";
                            _logger.LogError(err);
                            return Result.Fail<Dictionary<string, List<ProgramSettingDTO>>>(err);
                        }

                        string jsonResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        _logger.LogDebug2(op + " result: '" + jsonResult + "'");
                        var r = JsonConvert.DeserializeObject<ManagerSettingsResponseWrapperDTO>(jsonResult);

                        // A reply whose JSON deserializes to null is neither cached nor applied.
                        if (r == null)
                        {
                            return Result.Fail<Dictionary<string, List<ProgramSettingDTO>>>("Nema podataka o konfiguraciji");
                        }

                        // The raw reply is stored under the StationId used for this request,
                        // before any new StationId from the reply is adopted. A failed write is
                        // only logged and does not change the result.
                        var cwriteResult = await _almCache.WriteManagerSettingsDTOAsync(
                            settingsName,
                            StationId,
                            _machineGuid,
                            jsonResult);
                        if (cwriteResult.Failure)
                        {
                            _logger.LogError($"{op} {cwriteResult.Error}");
                        }

                        string newStationId = r.StationId;
                        // Obavezn je da se StationId promjeni ukoliko je server dao drugačiji od onog s kojim je primio
                        if (!string.IsNullOrWhiteSpace(newStationId) && newStationId != StationId)
                        {
                            _logger.LogInfo(op + " Postavljam stationId=" + newStationId);
                            StationId = newStationId;
                        }

                        // Returns r.Settings as deserialized. A reply without settings still
                        // succeeds, with a null value.
                        return Result.Ok(r.Settings);
                    }
                });
            }
            catch (HttpRequestException hex)
            {
                // očekivane mrežne greške
                return Result.Fail<Dictionary<string, List<ProgramSettingDTO>>>(hex.HandleHttpRequestException());
            }
            catch (Exception ex)
            {
                // nepredviđene greške :)
                return Result.Fail<Dictionary<string, List<ProgramSettingDTO>>>(ex.Message);
            }
        }

        /// <summary>
        /// Registers the given GUID and station id, not the instance's own, and leaves StationId
        /// unchanged. The caller decides what to do with the returned id.
        /// </summary>
        public async Task<Result<string>> SendStationInfoAsync(string machineGuid, string stationId)
        {
            string op = $"{nameof(AlmProxy)}.{nameof(SendStationInfoAsync)}(machineGuid={machineGuid}, stationId={stationId})";

            var uriResult = CreateStationInsertUri();
            if (uriResult.Failure)
            {
                return Result.Fail<string>(uriResult.Error!);
            }
            var uri = uriResult.Value;
            var req = CreateStationInsertRequest(machineGuid, stationId);
            string jsonData = JsonConvert.SerializeObject(req);

            if (_ct.IsCancellationRequested)
            {
                return Result.Fail<string>("CancellationRequested");
            }

            try
            {
                return await _sendPolicy.ExecuteAsync(async () =>
                {
                    var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                    using (new HttpsHelper(_logger, true))
                    {
                        _logger.LogInfo($"{op} before calling '{uri}'");

                        var response = await _httpClient.PostAsync(uri, content, _ct).ConfigureAwait(false);

                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            _logger.LogError($"{op} response.StatusCode={response.StatusCode}");
                            return Result.Fail<string>(response.StatusCode.ToString());
                        }

                        if (response.Headers.Contains("X-aplilegion") == false)
                        {
                            string err = op + " response.Headers missing X-aplilegion";
                            _logger.LogError(err);
                            return Result.Fail<string>(err);
                        }

                        string result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        _logger.LogDebug2(op + " result: '" + result + "'");
                        // Only a body that begins with "station_id=" succeeds. For example,
                        // "station_id=42" gives Ok("42"). Any other body, empty or not, is a
                        // failure.
                        if (!string.IsNullOrWhiteSpace(result) && result.StartsWith("station_id="))
                        {
                            return Result.Ok(result.Substring("station_id=".Length));
                        }
                        else
                        {
                            return Result.Fail<string>("Odgovor servera je empty ????");
                        }
                    }
                });
            }
            catch (HttpRequestException hex)
            {
                // očekivane mrežne greške
                return Result.Fail<string>(hex.HandleHttpRequestException());
            }
            catch (Exception ex)
            {
                // nepredviđene greške :)
                return Result.Fail<string>(ex.Message);
            }
        }

        /// <summary>
        /// Each URI is rebuilt on every call from the current AlmUri and AlmVersion together with a
        /// fixed endpoint name.
        /// </summary>
        private Result<Uri> CreateGetManagerSettingsUri()
        {
            return AlmHelper.CreateUri(AlmUri, "manager_settings", AlmVersion);
        }

        /// <summary>
        /// Takes StationId at call time, so a request built after a server-driven change carries
        /// the new id.
        /// </summary>
        private ManagerSettingsRequestDTO CreateManagerSettingsRequest(string settingName, bool debug = false)
        {
            ManagerSettingsRequestDTO m = new ManagerSettingsRequestDTO();
            m.StationId = StationId;
            m.MachineGuid = _machineGuid;
            m.SettingName = settingName;
            m.Debug = debug ? "1" : "0";
            return m;
        }

        private Result<Uri> CreateGetInfoUri()
        {
            return AlmHelper.CreateUri(AlmUri, "alm_info", AlmVersion);
        }

        private Result<Uri> CreateStationInsertUri()
        {
            return AlmHelper.CreateUri(AlmUri, "stations_insert", AlmVersion);
        }

        private Result<Uri> CreateGetPacketsUri()
        {
            return AlmHelper.CreateUri(AlmUri, "packets", AlmVersion);
        }

        private AlmInfoRequestDTO CreateAlmInfoRequest()
        {
            AlmInfoRequestDTO p = new AlmInfoRequestDTO();
            p.StationId = StationId;
            p.MachineGuid = _machineGuid;
            return p;
        }

        /// <summary>
        /// Static because it uses only its arguments, so instance state never leaks into a
        /// registration request.
        /// </summary>
        private static AlmInfoRequestDTO CreateStationInsertRequest(string machineGuid, string stationId)
        {
            AlmInfoRequestDTO p = new AlmInfoRequestDTO();
            p.StationId = stationId;
            p.MachineGuid = machineGuid;

            return p;
        }

        /// <summary>
        /// Releases the HttpClient only when called from Dispose(). The flag is set either way, so
        /// repeated calls are ignored.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_almProxyDisposed)
            {
                if (disposing)
                {
                    _httpClient.GuardedDispose();
                }
                _almProxyDisposed = true;
            }
        }

        public void Dispose()
        {
            // Ne mijenjajte ovaj kod. Kôd za čišćenje dodajte u metodu "Dispose(bool disposing)"
            Dispose(disposing: true);
            // The class has no finalizer of its own, and this call only covers subclasses that add
            // one.
            GC.SuppressFinalize(this);
        }
    }
}
