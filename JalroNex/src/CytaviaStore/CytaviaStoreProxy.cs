/*
 * Talks to the store over HTTP for one project. GetPacketDetailsAsync posts a PacketDTO to
 * packet_details and parses the answer. DownloadAsync takes an IPackageDetails, such as the one
 * GetPacketDetailsAsync returns, fetches that package into InstallFolder and verifies it.
 * PostInstallOkAsync posts a PacketUpdateOkDTO to packet_update_ok. All requests share one
 * HttpClient, whose User-Agent and JSON Accept headers are set once, and all endpoints derive from
 * the ALM base Uri and version given to the constructor. PackageFileName is shared state: a clean
 * details answer and every download call both rewrite it. Failures inside the HTTP calls come back
 * as CytaviaExitStatus values or failed Result objects rather than exceptions.
 */
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Hash;
using JalroNex.StartUp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
// ReSharper disable InconsistentNaming

namespace JalroNex.CytaviaStore
{
    public class CytaviaStoreProxy : ICytaviaStoreProxy
    {
        /// <summary>
        /// CreateDownloadPacketUri fills each placeholder by plain text replacement, and appends
        /// the resulting relative address to the ALM base Uri.
        /// </summary>
        private const string DownloadPacketUrlTemplate = @"{packet_address}?p={app}&v={version}&s={station}&b={technologyName}&m={machineGuid}&r={reviewId}";

        private readonly IJalroNexContext _context;
        private readonly Pelneto.Log.ILogger _logger;
        private readonly Uri _almUri;
        private readonly string _almVersion;
        /// <summary>
        /// Passed only to the two POST calls; the download request does not receive it.
        /// </summary>
        private readonly CancellationToken _ct;
        private readonly string _userAgent;
        
        private readonly HttpClient _httpClient;

        public string ProtocolVersion { get; }

        public string ProjectName { get; }

        public HashType MyHashType { get; }

        public string PackageFileName { get; private set; }

        public CytaviaUpdateType InstallMethod { get; }

        public string InstallFolder { get; }

        public CytaviaStoreProxy(IJalroNexContext context, string projectName, CytaviaUpdateType installMethod, HashType hashType, Uri almUri, string almVersion, CancellationToken ct)
        {
            context.CheckNotNull(nameof(context));

            // The protocol version is fixed to 7 whatever the constructor arguments are.
            ProtocolVersion = ConfigConvention.ProtocolVersion7;
            _context = context;
            _logger = context.Logger;

            InstallMethod = installMethod;

            ProjectName = projectName;
            MyHashType = hashType;

            // With f the package lands directly in the context folder, and with fv it lands in
            // that folder's parent; any other value leaves InstallFolder null.
            if (installMethod == CytaviaUpdateType.f)
                InstallFolder = context.FolderName;
            else if (installMethod == CytaviaUpdateType.fv)
                InstallFolder = Path.GetDirectoryName(context.FolderName);

            _almUri = almUri;
            _almVersion = almVersion;
            _ct = ct;

            // These headers are added once to the shared client, so every later GET and POST
            // carries them.
            _userAgent = WebHelper.CreateUserAgent(context.ApplicationName, context.ApplicationVersion);
            
            _httpClient = new HttpClient();
            _httpClient.DefaultRequestHeaders.Add("User-Agent", _userAgent);
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// The steps run in a fixed order: delete the temporary file, stream the download into it,
        /// check its size and SHA512, delete the old final file, then rename. The first failing
        /// step returns its own status.
        /// </summary>
        public async Task<CytaviaExitStatus> DownloadAsync(IPackageDetails packageUpdateData)
        {
            packageUpdateData.CheckNotNull(nameof(packageUpdateData));

            // main run, whole version, NO subfolder - just inherit from the folder where we are - for both cases
            var localDownloadedFilename = Path.Combine(InstallFolder, packageUpdateData.FileName + ".z1");
            // PackageFileName is set before anything is fetched, so it names the target even if
            // the download fails. For FileName "app.pkg", data goes to InstallFolder/app.pkg.z1
            // and is renamed to InstallFolder/app.pkg only after verification.
            PackageFileName = Path.Combine(InstallFolder, packageUpdateData.FileName);

            // The station id comes from the context, while version and technology come from the
            // package details.
            var uriBuilder = CreateDownloadPacketUri(ProjectName, _context.StationId, packageUpdateData.CurrentVersion, packageUpdateData.TechnologyName);
            FileSystemWrapper.DirectoryCreate(InstallFolder); // create if not exists
            FileSystemWrapper.FileDelete(localDownloadedFilename, false); // must be deleted, otherwise fileInfo.OpenWrite() will just overwrite it

            try
            {
                using var httpsHelper = new HttpsHelper(_logger, true);

                // The body is streamed straight to the temporary file; any exception from the
                // request, read or write becomes UPDATE_HTTP_POST_FAILURE.
                var response = await _httpClient.GetAsync(uriBuilder).ConfigureAwait(false);
                using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                
                var fileInfo = new FileInfo(localDownloadedFilename);
                using var fileStream = fileInfo.OpenWrite();
                await stream.CopyToAsync(fileStream).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.LogException(string.Empty, e);
                return CytaviaExitStatus.UPDATE_HTTP_POST_FAILURE;
            }

            // Only SHA512 is verified, against the hash the store reported, and the expected size
            // also comes from the package details.
            var hashes = new Dictionary<HashType, string> {{HashType.SHA512, packageUpdateData.Sha512}};
            var exitStatus = CheckDownoloadedFile(localDownloadedFilename, packageUpdateData.Size, hashes);
            if (exitStatus != CytaviaExitStatus.Success)
            {
                return exitStatus;
            }

            // Removing the old final file first lets the move take its name.
            FileSystemWrapper.FileDelete(PackageFileName, false); // ukloni staru verziju, ako postoji
            var result = FileSystemWrapper.FileMove(localDownloadedFilename, PackageFileName); // rename to final file name
            // If the rename fails, the verified temporary file stays under its .z1 name.
            if (result.Failure)
            {
                _logger.LogError($"Ne mogu promijeniti ime datoteke {localDownloadedFilename} -> {PackageFileName}");
                return CytaviaExitStatus.UPDATE_FILE_SYSTEM_ACCESS_FAILURE;
            }

            return CytaviaExitStatus.Success;
        }

        /// <summary>
        /// Tells the store that newVersion was installed over fromVersion. Success needs status 200
        /// and the X-melmeto header; the returned string is the raw response body.
        /// </summary>
        public async Task<Result<string>> PostInstallOkAsync(string fromVersion, string newVersion, DeployTechnology deployTechnology)
        {
            var deployTechnologyString = deployTechnology.ToString();

            // A bad URI is returned as a failure before any request is built or sent.
            var uriResult = GetUpdateOkUri();
            if (uriResult.Failure)
            {
                return Result.Fail<string>(uriResult.Error);
            }
            var uri = uriResult.Value;

            var methodName = "CytaviaStoreProxy.PostInstallOkAsync";

            // The new version goes into CurrentVersion and the replaced one into FromVersion.
            var jsonRequest = CreatePacketUpdateOk(ProjectName, newVersion, fromVersion, deployTechnologyString);
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(jsonRequest), Encoding.UTF8, "application/json");

            try
            {
                using var httpsHelper = new HttpsHelper(_logger, true);

                _logger.LogDebug2($"{methodName} before calling '{uri.ToString()}'");
                
                // Cancellation through _ct surfaces as an exception, which the general catch turns
                // into a failed Result.
                var response = await _httpClient.PostAsync(uri, content, _ct).ConfigureAwait(false);

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    _logger.LogError($"{methodName} response.StatusCode={response.StatusCode}");
                    // The failure text is just the status name, for example "NotFound".
                    return Result.Fail<string>(response.StatusCode.ToString());
                }

                // An answer without the X-melmeto header is rejected even when the status is 200.
                if (!response.Headers.Contains("X-melmeto"))
                {
                    var msg = $"{methodName} response.Headers missing X-melmeto";
                    _logger.LogError(msg);
                    return Result.Fail<string>(msg);
                }

                var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                _logger.LogDebug2(methodName + " result: '" + result + "'");

                return Result.Ok(result);
            }
            catch (WebException e)
            {
                _logger.LogException($"{methodName} {uri}", e);
                return Result.Fail<string>(methodName + " " + e.Message);
            }
            catch (Exception e)
            {
                _logger.LogException($"{methodName} {uri.ToString()}", e);
                return Result.Fail<string>(methodName + " " + e.Message);
            }
        }

        /// <summary>
        /// The Result is Ok whenever a 200 answer with X-melmeto arrives, even if the store
        /// reported an error. Callers must still check ErrorMessage on the returned details. Only
        /// URI, status, header or exception problems give a failed Result.
        /// </summary>
        public async Task<Result<IPackageDetails>> GetPacketDetailsAsync(string localVersion, DeployTechnology deployTechnology)
        {
            var methodName = "CytaviaStoreProxy.GetPacketDetailsAsync";
            var deployTechnologyString = deployTechnology.ToString();

            var uriResult = GetPacketDetailsUri();
            if (uriResult.Failure)
            {
                return Result.Fail<IPackageDetails>(uriResult.Error);
            }
            var uri = uriResult.Value;

            // The details are seeded with the project, local version and technology so that Parse
            // can compare the answer against them.
            IPackageDetails packageUpdateData = new PackageDetails(_logger, ProjectName, localVersion, deployTechnologyString);

            var jsonRequest = CreatePacket(ProjectName, localVersion, deployTechnologyString);
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(jsonRequest), Encoding.UTF8, "application/json");

            try
            {
                using var httpsHelper = new HttpsHelper(_logger, true);

                _logger.LogDebug2($"{methodName} before calling '{uri.ToString()}'");
                var response = await _httpClient.PostAsync(uri, content, _ct).ConfigureAwait(false);

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    _logger.LogError($"{methodName} response.StatusCode={response.StatusCode}");
                    return Result.Fail<IPackageDetails>(response.StatusCode.ToString());
                }

                // This is the same header rule as PostInstallOkAsync: a 200 reply without
                // X-melmeto is treated as a failure.
                if (!response.Headers.Contains("X-melmeto"))
                {
                    var msg = $"{methodName} response.Headers missing X-melmeto";
                    _logger.LogError(msg);
                    return Result.Fail<IPackageDetails>(msg);
                }

                var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                _logger.LogDebug2(methodName + " result: '" + result + "'");

                // Parse returns the object that replaces the seeded one.
                packageUpdateData = packageUpdateData.Parse(result !);
                if (string.IsNullOrWhiteSpace(packageUpdateData.ErrorMessage))
                {
                    // PackageFileName changes only when the answer carries no error message.
                    PackageFileName = Path.Combine(InstallFolder, packageUpdateData.FileName); // after new version arrives
                }
                else
                {
                    _logger.LogError(methodName + " result: '" + packageUpdateData.ErrorMessage + "'");
                }

                return Result.Ok(packageUpdateData);
            }
            catch (WebException e)
            {
                _logger.LogException($"GetPacketDetailsAsync {uri}", e);
                return Result.Fail<IPackageDetails>(methodName + " " + e.Message);
            }
            catch (Exception e)
            {
                _logger.LogException($"GetPacketDetailsAsync {uri}", e);
                return Result.Fail<IPackageDetails>(methodName + " " + e.Message);
            }
        }

        /// <summary>
        /// Checks run in order: existence, size, then each hash. The first failure returns its
        /// status, and Success means every check passed.
        /// </summary>
        public CytaviaExitStatus CheckDownoloadedFile(string downloadedFileName, long expectedSize, Dictionary<HashType, string> hashes)
        {
            hashes.CheckNotNull(nameof(hashes));

            try
            {
                // provjera velicine datoteke
                string directoryName = Path.GetDirectoryName(downloadedFileName);
                string fileName = Path.GetFileName(downloadedFileName);

                var dinfo = new DirectoryInfo(directoryName!);
                // The file name is used as the search pattern, and exactly one match is required.
                var files = dinfo.GetFiles(fileName, SearchOption.TopDirectoryOnly);
                if (files.Length != 1)
                {
                    _logger.LogError("Ne postoji download " + downloadedFileName + " file. Prekidam update !");
                    return CytaviaExitStatus.UPDATE_DOWNLOAD_FILE_MISSING;
                }

                var fileLength = files[0].Length;
                // Size is checked before any bytes are read, so a truncated file is rejected
                // cheaply. For example, expected 1000 and found 998 gives
                // UPDATE_DOWNLOAD_FILE_SIZE_MISSMATCH.
                if (fileLength != expectedSize)
                {
                    _logger.LogError($"Download {downloadedFileName}, file size mismatch: expected={expectedSize}, given={fileLength}. Exit update !");
                    return CytaviaExitStatus.UPDATE_DOWNLOAD_FILE_SIZE_MISSMATCH;
                }

                // The file is read into memory once and reused for every hash type in the
                // dictionary; an empty dictionary means only the size is checked.
                var data = File.ReadAllBytes(downloadedFileName);
                foreach (var key in hashes.Keys)
                {
                    var hash = Hasher.ComputeHash(data, key);
                    var expectedHash = hashes[key];
                    // The strings are compared ordinally, so the expected hash must match Hasher's
                    // output format and letter case exactly.
                    if (expectedHash != hash)
                    {
                        _logger.LogError($"Download {downloadedFileName}, hash mismatch ({key}): expected={expectedHash}, given={hash}. Exit update !");
                        return CytaviaExitStatus.UPDATE_DOWNLOAD_HASH_MISSMATCH;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a missing directory or a read error, is reported as
                // UPDATE_DOWNLOAD_FILE_MISSING.
                _logger.LogException($"CheckDownoloadedFile {downloadedFileName}", e);
                return CytaviaExitStatus.UPDATE_DOWNLOAD_FILE_MISSING;
            }

            return CytaviaExitStatus.Success;
        }

        public Result<Uri> GetUpdateOkUri()
        {
            return AlmHelper.CreateUri(_almUri, "packet_update_ok", _almVersion);
        }

        public Result<Uri> GetPacketDetailsUri()
        {
            return AlmHelper.CreateUri(_almUri, "packet_details", _almVersion);
        }

        public Uri CreateDownloadPacketUri(string app, string station, string version, string technologyName)
        {
            var packetAddress = AlmHelper.GetResourceAddress("packet_download", _almVersion);
            var uri = DownloadPacketUrlTemplate
                .Replace("{packet_address}", packetAddress)
                .Replace("{machineGuid}", _context.MachineGuid)
                .Replace("{reviewId}", _context.LastReviewId ?? string.Empty)
                .Replace("{app}", app)
                .Replace("{station}", station)
                .Replace("{version}", version)
                .Replace("{technologyName}", technologyName);

            var uriBase = _almUri.ToString();
            // Without the added slash, the last segment of the base path would merge with the
            // packet address.
            if (!uriBase.EndsWith(@"/"))
                uriBase += "/";

            return new Uri(uriBase + uri);
        }

        /// <summary>
        /// A null LastReviewId is sent as an empty string, here and in CreatePacketUpdateOk.
        /// </summary>
        private PacketDTO CreatePacket(string name, string version, string deployTechnology)
        {
            return new PacketDTO
            {
                StationId = _context.StationId,
                MachineGuid = _context.MachineGuid,
                ReviewId = _context.LastReviewId ?? string.Empty,
                DeployTechnology = deployTechnology,
                Name = name,
                CurrentVersion = version
            };
        }

        private PacketUpdateOkDTO CreatePacketUpdateOk(string name, string version, string fromVersion, string deployTechnology)
        {
            return new PacketUpdateOkDTO
            {
                StationId = _context.StationId,
                MachineGuid = _context.MachineGuid,
                ReviewId = _context.LastReviewId ?? string.Empty,
                DeployTechnology = deployTechnology,
                Name = name,
                CurrentVersion = version,
                FromVersion = fromVersion
            };
        }
    }
}
