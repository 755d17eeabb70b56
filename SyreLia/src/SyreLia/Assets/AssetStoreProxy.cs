/*
 * Talks to a remote asset service over HTTP: it posts JSON requests to fetch asset metadata and to
 * acknowledge an asset, and downloads asset files into a local folder. Every response must carry a
 * particular header before its content is used, and a response without it counts as a failure.
 * Downloads go to a temporary sibling file, are checked for size and SHA-512 hash by
 * CheckLocalFile, and are then swapped into place, with a timestamped backup of any existing file
 * that is removed once the swap succeeds. One HttpClient built in the constructor serves every
 * call and is released by Dispose. Failures are logged and returned as null or an exit status
 * rather than thrown.
 */
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Hash;
using Pelneto.Log;
using Pelneto.Util;
using SyreLia.Infrastructure;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SyreLia.Assets
{
    public class AssetStoreProxy : IAssetStoreProxy, IDisposable
    {
        /// <summary>
        /// Each brace placeholder is filled by plain string substitution in CreateDownloadUri, so
        /// these query keys are exactly what the download endpoint receives.
        /// </summary>
        private const string DownloadTemplate = "{dl_address}?name={asset_name}&t={asset_type}&card={card}&server={server}&station={station}&m={machine_guid}";
        /// <summary>
        /// Only the presence of this header is checked on responses; its value is never read.
        /// </summary>
        private const string ServerLocationHeader = "X-aplilegion";

        private readonly ILogger _logger;
        private readonly string _stationId;
        private readonly string _machineGuid;
        private readonly string _userAgent;
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Fixed for the instance's lifetime; it is checked before requests or passed into them.
        /// </summary>
        private readonly CancellationToken _ct;

        /// <summary>
        /// Makes Dispose idempotent, so the client is released at most once.
        /// </summary>
        private bool _disposedValue = false;

        /// <summary>
        /// The user agent and a JSON Accept header are set as default headers, so every request
        /// from this instance carries them.
        /// </summary>
        public AssetStoreProxy(ILogger logger, string stationId, string machineGuid, Uri almUri, string almVersion, string userAgent, CancellationToken ct)
        {
            _logger = logger;
            _stationId = stationId;
            _machineGuid = machineGuid;
            AlmUri = almUri;
            AlmVersion = almVersion;
            _userAgent = userAgent;
            _ct = ct;
            _httpClient = new HttpClient();
            _httpClient.DefaultRequestHeaders.Add("User-Agent", _userAgent);
            _httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        }

        public Uri AlmUri { get; }

        public string AlmVersion { get; }

        /// <summary>
        /// Returns the parsed metadata dictionary, or null on a URI error, early cancellation, a
        /// non-200 status, a missing header, a parse failure or any exception; callers can tell
        /// these cases apart only from the log.
        /// </summary>
        public async Task<Dictionary<string, AssetInfoDTO>> GetAssetsInfoAsync(AssetType assetType, string cardId, string server, string assetName)
        {
            string op = nameof(AssetStoreProxy) + "." + nameof(GetAssetsInfoAsync);
            var uriResult = CreateGetInfoUri();
            if (uriResult.Failure)
            {
                _logger.LogError($"{op} {uriResult.Error}");
                return null;
            }
            var requestUri = uriResult.Value;
            // CreateAssetInfoRequest turns a null card or asset name into an empty string before
            // serialization.
            var requestAssetInfoDTO = CreateAssetInfoRequest(assetType, server, cardId, assetName);
            string serialized = JsonConvert.SerializeObject(requestAssetInfoDTO);

            // Checked once before sending; a cancellation during PostAsync surfaces as an
            // exception, is caught below and also yields null.
            if (_ct.IsCancellationRequested)
                return null;

            try
            {
                HttpContent requestContent = new StringContent(serialized, Encoding.UTF8, "application/json");

                // The helper lives for the whole request and response handling and is disposed on
                // every exit from the block, early returns included.
                using (new HttpsHelper(_logger, true))
                {
                    _logger.LogDebug2($"{op} before calling '{requestUri}'");

                    var response = await _httpClient.PostAsync(requestUri, requestContent, _ct).ConfigureAwait(false);

                    // Only exactly 200 is accepted; any other status, even another 2xx, returns
                    // null.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        _logger.LogError($"{op} response.StatusCode={response.StatusCode}");
                        return null;
                    }
                    
                    //provjeri je li dosao iz nase lokacije
                    if (!response.Headers.Contains(ServerLocationHeader))
                    {
                        string error = $"{op} response.Headers missing {ServerLocationHeader}";
                        _logger.LogError(error);
                        return null;
                    }
                    
                    var respContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    _logger.LogDebug2($"{op} result: '{respContent}'");

                    // The parser is given the type, card and server of this request alongside the
                    // response body.
                    var assetsInfoResult = new AssetsInfoResult(_logger, assetType, cardId, server);
                    Result<Dictionary<string, AssetInfoDTO>> parsedResult = assetsInfoResult.Parse(respContent);
                    if (parsedResult.Failure)
                    {
                        _logger.LogError(parsedResult.Error);
                        return null;
                    }

                    return parsedResult.Value;
                }
            }
            catch (HttpRequestException ex)
            {
                _logger.LogError(op + " " + ExceptionHelpers.HandleHttpRequestException(ex));
                return null;
            }
            catch (Exception ex)
            {
                _logger.LogException(op, ex);
                return null;
            }
        }

        /// <summary>
        /// Posts the same request shape as the info query, using the asset's own type and file
        /// name. A null asset and a failed URI both return DOWNLOAD_ASSET_NULL, while a bad status,
        /// a missing header or an exception returns SERVER_CALL_FAILED.
        /// </summary>
        public async Task<CytaviaExitStatus> SendAssetOkAsync(AssetInfoDTO asset, string cardId, string server)
        {
            if (asset == null)
                return CytaviaExitStatus.DOWNLOAD_ASSET_NULL;

            string op = nameof(AssetStoreProxy) + "." + nameof(SendAssetOkAsync);
            var uriResult = CreateAssetOkUri();
            if (uriResult.Failure)
            {
                _logger.LogError($"{op} {uriResult.Error}");
                return CytaviaExitStatus.DOWNLOAD_ASSET_NULL;
            }
            var requestUri = uriResult.Value;
            var requestAssetInfoDTO = CreateAssetInfoRequest(asset.AssetType, server, cardId, asset.FileName);
            string serialized = JsonConvert.SerializeObject(requestAssetInfoDTO);

            try
            {
                HttpContent requestContent = new StringContent(serialized, Encoding.UTF8, "application/json");

                using (new HttpsHelper(_logger, true))
                {
                    _logger.LogDebug2($"{op} before calling '{requestUri}'");

                    var response = await _httpClient.PostAsync(requestUri, requestContent, _ct).ConfigureAwait(false);

                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        _logger.LogError($"{op} response.StatusCode={response.StatusCode}");
                        return CytaviaExitStatus.SERVER_CALL_FAILED;
                    }
                    
                    //provjeri je li dosao iz nase lokacije
                    if (!response.Headers.Contains(ServerLocationHeader))
                    {
                        string error = $"{op} response.Headers missing {ServerLocationHeader}";
                        _logger.LogError(error);
                        return CytaviaExitStatus.SERVER_CALL_FAILED;
                    }
                    
                    // The body is read only for the debug log; its content never affects the
                    // returned status.
                    var respContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    _logger.LogDebug2($"{op} result: '{respContent}'");
                    
                    return CytaviaExitStatus.OK;
                }
            }
            catch (HttpRequestException ex)
            {
                _logger.LogError(op + " " + ExceptionHelpers.HandleHttpRequestException(ex));
            }
            catch (Exception ex)
            {
                _logger.LogException(op, ex);
            }

            // Reached only after one of the catch blocks has logged the exception.
            return CytaviaExitStatus.SERVER_CALL_FAILED;
        }

        /// <summary>
        /// Works in a fixed order: fetch into a temporary file, verify it, back up any existing
        /// file, then move the new one into place. Every failure path deletes the temporary file,
        /// so no partial download is left beside the target.
        /// </summary>
        public async Task<CytaviaExitStatus> DownloadAsync(AssetInfoDTO asset, string cardId, string server, string localFolder)
        {
            if (asset == null)
                return CytaviaExitStatus.DOWNLOAD_ASSET_NULL;

            string op = nameof(AssetStoreProxy) + "." + nameof(DownloadAsync);

            if (_ct.IsCancellationRequested)
                return CytaviaExitStatus.REQUEST_CANCELLED;

            var address = CreateDownloadUri(asset.AssetType, asset.FileName, cardId, server, _stationId, _machineGuid);

            var localFilename = Path.Combine(localFolder, (asset.FileName));
            // For a file name "a.bin" the temporary file is "a.bin.asset1"; the existing "a.bin"
            // is not touched until verification passes.
            var localDownloadedFilename = localFilename + ".asset1"; //donesi prije snimanja
            FileSystemWrapper.DirectoryCreate(localFolder);
            // FileInfo.OpenWrite below does not truncate an existing file, so a leftover from an
            // earlier attempt is deleted first to make the copy start from an empty file.
            FileSystemWrapper.FileDelete(localDownloadedFilename);

            try
            {
                using (new HttpsHelper(_logger, true))
                {
                    // The status code is not inspected here; a body that is not the asset fails
                    // the size and hash check after the try and is deleted there.
                    HttpResponseMessage response = await _httpClient.GetAsync(address).ConfigureAwait(false);

                    //provjeri je li dosao iz nase lokacije
                    if (!response.Headers.Contains(ServerLocationHeader))
                    {
                        string error = $"{op} response.Headers missing {ServerLocationHeader}";
                        _logger.LogError(error);
                        return CytaviaExitStatus.SERVER_CALL_FAILED;
                    }
                    
                    using (Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        FileInfo fi = new FileInfo(localDownloadedFilename);
                        using (FileStream fileStream = fi.OpenWrite())
                        {
                            await stream.CopyToAsync(fileStream).ConfigureAwait(false);
                        }
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                _logger.LogError(op + " " + ExceptionHelpers.HandleHttpRequestException(ex));

                FileSystemWrapper.FileDelete(localDownloadedFilename);
                return CytaviaExitStatus.DOWNLOAD_ERROR_ASSET;
            }
            catch (Exception ex)
            {
                _logger.LogException(op, ex);

                FileSystemWrapper.FileDelete(localDownloadedFilename);
                return CytaviaExitStatus.DOWNLOAD_ERROR_ASSET;
            }

            //provjera
            var checkResult = CheckLocalFile(localDownloadedFilename, asset.FileSize, new Dictionary<HashType, string> { { HashType.SHA512, asset.FileSha512 } });
            if (checkResult != CytaviaExitStatus.OK)
            {
                FileSystemWrapper.FileDelete(localDownloadedFilename);
                return checkResult;
            }

            //zamjena
            var dts = DateTimeHelper.IsoDateTimeUtcNow("yyyyMMddHHmmss");
            var backupLocalFilename = localFilename + "_" + dts + ".asset";
            // A backup is made only when a target file already exists; if that rename fails, the
            // old file stays in place and the verified download is discarded.
            if(FileEx.Exists(localFilename) && FileSystemWrapper.FileMove(localFilename, backupLocalFilename).Failure)
            {
                _logger.LogError(op + " Ne mogu promijeniti ime datoteke " + localFilename + " -> " + backupLocalFilename);

                FileSystemWrapper.FileDelete(localDownloadedFilename);
                return CytaviaExitStatus.ASSET_UPDATE_NEW_FILENAME_ERROR;
            }
            if (FileSystemWrapper.FileMove(localDownloadedFilename, localFilename).Failure)
            {
                _logger.LogError(op + " Ne mogu promijeniti ime datoteke " + localDownloadedFilename + " -> " + localFilename);

                //probaj ponovo vratiti staru
                if (FileSystemWrapper.FileCopy(backupLocalFilename, localFilename).Failure)
                {
                    _logger.LogError(op + " Ne mogu kopirati " + backupLocalFilename + " -> " + localFilename);
                }
                else
                {
                    FileSystemWrapper.FileDelete(backupLocalFilename);
                }

                FileSystemWrapper.FileDelete(localDownloadedFilename);
                return CytaviaExitStatus.ASSET_UPDATE_NEW_FILENAME_ERROR;
            }
            
            _logger.LogInfo(op + " snimljen novi " + localFilename);
            // The backup is removed only once the new file is in its final place.
            FileSystemWrapper.FileDelete(backupLocalFilename);

            return CytaviaExitStatus.OK;
        }

        /// <summary>
        /// Passes only if exactly one file matches the path, its length equals expectedSize and
        /// every entry in expectedHashes matches. Hashes are compared by ordinal string equality
        /// with Hasher.ComputeHash output, so expected values must use the same format and letter
        /// case. The first failing check decides the status, and an empty dictionary means only the
        /// size is checked.
        /// </summary>
        public CytaviaExitStatus CheckLocalFile(string localFileName, long expectedSize, Dictionary<HashType, string> expectedHashes)
        {
            Preconditions.CheckNotNull(expectedHashes, nameof(expectedHashes));

            try
            {
                var dir = Path.GetDirectoryName(localFileName);
                // The file name is used as a search pattern; a name without wildcard characters
                // matches only itself, so files.Length is then 0 or 1.
                var fileWithWildcard = Path.GetFileName(localFileName);
                DirectoryInfo di = new DirectoryInfo(dir);
                FileInfo[] files = di.GetFiles(fileWithWildcard, SearchOption.TopDirectoryOnly);

                // A missing file returns the same status as an exception in the catch block below.
                if (files.Length != 1)
                {
                    _logger.LogInfo("Ne postoji datoteka '" + localFileName + "'");
                    return CytaviaExitStatus.ALM_FILE_SIZE_EXCEPTION;
                }

                var info = files[0];
                var localFileSize = info.Length;
                if (localFileSize != expectedSize)
                {
                    _logger.LogError(string.Format("Datoteka {0}, velicina ne odgovara: treba biti={1}, stvarno={2}.", localFileName, expectedSize, localFileSize));
                    return CytaviaExitStatus.ALM_FILE_SIZE_NOT_VALID;
                }
                // The whole file is read into memory once, and the same bytes are hashed for every
                // hash type.
                var localBytes = File.ReadAllBytes(localFileName);
                foreach (var kvp in expectedHashes)
                {
                    var type = kvp.Key;
                    string computedHash = Hasher.ComputeHash(localBytes, type);
                    // Same value as kvp.Value.
                    var expectedHashValue = expectedHashes[type];
                    if (expectedHashValue != computedHash)
                    {
                        _logger.LogError(string.Format("Datoteka {0}, nema dobar ({1}): treba biti={2}, stvarno={3}.", localFileName, type, expectedHashValue, computedHash));
                        return CytaviaExitStatus.ALM_FILE_HASH_NOT_VALID;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogException("CheckDownoloadedFile " + localFileName, ex);
                return CytaviaExitStatus.ALM_FILE_SIZE_EXCEPTION;
            }

            return CytaviaExitStatus.OK;
        }

        private Result<Uri> CreateAssetOkUri()
        {
            return AlmHelper.CreateUri(AlmUri, "asset_ok", AlmVersion);
        }

        /// <summary>
        /// Unlike the other URI builders, this one returns a Uri directly instead of a Result. A
        /// slash is appended to AlmUri's text if it lacks one, and then the filled template,
        /// starting with the resource path from AlmHelper.GetResourceAddress, is added after it.
        /// </summary>
        private Uri CreateDownloadUri(AssetType assetType, string assetName, string cardId, string server, string stationId, string machineGuid)
        {
            var pathDownload = AlmHelper.GetResourceAddress("asset", AlmVersion);
            string downloadRequest = DownloadTemplate
                .Replace("{dl_address}", pathDownload)
                .Replace("{asset_type}", assetType.ToString())
                .Replace("{asset_name}", assetName)
                .Replace("{card}", cardId)
                .Replace("{server}", server)
                .Replace("{station}", stationId)
                .Replace("{machine_guid}", machineGuid);

            var downloadPart = AlmUri.ToString();
            if (!downloadPart.EndsWith("/"))
                downloadPart += "/";
            var uri = $"{downloadPart}{downloadRequest}";
            return new Uri(uri);
        }

        private Result<Uri> CreateGetInfoUri()
        {
            return AlmHelper.CreateUri(AlmUri, "assets_info", AlmVersion);
        }

        /// <summary>
        /// A null card or asset name becomes an empty string so the serialized request always
        /// carries them as strings; server is passed through as given.
        /// </summary>
        private AssetInfoRequestDTO CreateAssetInfoRequest(AssetType assetType, string server, string card, string assetName = "")
        {
            return new AssetInfoRequestDTO()
            {
                StationId = _stationId,
                MachineGuid = _machineGuid,
                AssetType = assetType.ToString(),
                Server = server,
                Card = card ?? string.Empty,
                AssetName = assetName ?? string.Empty
            };
        }

        /// <summary>
        /// With disposing false nothing is released; the class declares no finalizer, so only
        /// Dispose() calls this method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _httpClient.GuardedDispose();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
