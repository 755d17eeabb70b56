// Stand-in for the package store resources packet_details, packet_download and packet_update_ok,
// worked out from JalroNex's CytaviaStore proxy. Every answer is computed from the .apf files in
// the packets folder, named
//   <Project>[.<tech>].<version>.full.apf            a whole version
//   <Project>[.<tech>].<new>_<current>.diff.apf      the files that changed from <current> to <new>
// The store offers the newest version it holds for the project and technology: a diff from the
// client's version if there is one, else the full package; with nothing newer it describes the
// client's own version (server_version == client_version), whichever package kind holds it.
// Reports of packet_update_ok are appended to packet_update_ok.jsonl in the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlmServer
{
    public sealed class PacketStore
    {
        public const string StoreHeader = "X-melmeto";
        public const string UpdateOkFileName = "packet_update_ok.jsonl";

        private static readonly Regex VersionRegex = new Regex(@"^\d+\.\d+\.\d+$", RegexOptions.Compiled);
        private readonly object _recordGate = new object();

        public string PacketsFolder { get; }
        public string DataFolder { get; }

        public PacketStore(string packetsFolder, string dataFolder)
        {
            PacketsFolder = Path.GetFullPath(packetsFolder);
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(DataFolder);
        }

        public void Register(AlmHttpServer server)
        {
            server["packet_details"] = Details;
            server["packet_download"] = Download;
            server["packet_update_ok"] = UpdateOk;
        }

        /// <summary>POST PacketDTO {StationId, MachineGuid, ReviewId, Name, CurrentVersion, DeployTechnology}.</summary>
        public AlmResponse Details(AlmRequest request)
        {
            var refused = request.ReadJsonPost(out JObject dto);
            if (refused != null)
            {
                return refused;
            }

            var name = (string)dto["Name"] ?? string.Empty;
            var technology = (string)dto["DeployTechnology"] ?? string.Empty;
            var current = (string)dto["CurrentVersion"] ?? string.Empty;

            var answer = new Dictionary<string, string>
            {
                ["packet"] = name,
                ["build"] = technology,
                ["ts"] = DateTimeOffset.UtcNow.ToString("o", CultureInfo.InvariantCulture),
                ["client_version"] = current,
                ["error"] = string.Empty,
                ["protocol_version"] = "7",
            };

            var package = Select(name, technology, current, out var error);
            if (package == null)
            {
                answer["error"] = error;
            }
            else
            {
                var bytes = File.ReadAllBytes(package.FullPath);
                answer["server_version"] = package.NewVersion;
                // the package answered with (for a station that has the newest version, whichever package kind holds it)
                answer["packet_name"] = package.FileName;
                answer["file_date"] = new DateTimeOffset(File.GetLastWriteTimeUtc(package.FullPath)).ToString("o", CultureInfo.InvariantCulture);
                answer["file_size"] = bytes.Length.ToString(CultureInfo.InvariantCulture);
                answer["md5"] = Hex(MD5.Create(), bytes);
                answer["sha1"] = Hex(SHA1.Create(), bytes);
                answer["sha512"] = Hex(SHA512.Create(), bytes);
            }

            var response = AlmResponse.Json(JsonConvert.SerializeObject(answer));
            response.Headers[StoreHeader] = "AlmServer";
            return response;
        }

        /// <summary>GET ?p={project}&amp;v={current version}&amp;s={station}&amp;b={tech}&amp;m={machine guid}&amp;r={review id}.</summary>
        public AlmResponse Download(AlmRequest request)
        {
            var package = Select(request.Query["p"] ?? string.Empty, request.Query["b"] ?? string.Empty, request.Query["v"] ?? string.Empty, out var error);
            if (package == null)
            {
                return AlmResponse.Text(404, error);
            }

            var response = new AlmResponse
            {
                ContentType = "application/octet-stream",
                Body = File.ReadAllBytes(package.FullPath),
            };
            response.Headers["Content-Disposition"] = "attachment; filename=\"" + package.FileName + "\"";
            response.Headers[StoreHeader] = "AlmServer";
            return response;
        }

        /// <summary>POST PacketUpdateOkDTO {..., Name, CurrentVersion, DeployTechnology, FromVersion}; answers "id=&lt;n&gt;".</summary>
        public AlmResponse UpdateOk(AlmRequest request)
        {
            var refused = request.ReadJsonPost(out JObject dto);
            if (refused != null)
            {
                return refused;
            }

            if (string.IsNullOrWhiteSpace((string)dto["Name"]) || string.IsNullOrWhiteSpace((string)dto["CurrentVersion"]))
            {
                return AlmResponse.Text(400, "Name i CurrentVersion su obavezni");
            }

            int id;
            lock (_recordGate)
            {
                var path = Path.Combine(DataFolder, UpdateOkFileName);
                id = File.Exists(path) ? File.ReadAllLines(path).Count(l => l.Trim().Length > 0) + 1 : 1;
                var record = new JObject
                {
                    ["id"] = id,
                    ["received"] = DateTimeOffset.UtcNow.ToString("o", CultureInfo.InvariantCulture),
                    ["remote"] = request.RemoteAddress,
                };
                foreach (var property in dto.Properties())
                {
                    record[property.Name] = property.Value;
                }

                File.AppendAllText(path, record.ToString(Formatting.None) + "\n", new UTF8Encoding(false));
            }

            var response = AlmResponse.Text(200, "id=" + id.ToString(CultureInfo.InvariantCulture));
            response.Headers[StoreHeader] = "AlmServer";
            return response;
        }

        /// <summary>The package to offer a client of the project and technology at version current.</summary>
        public PackageFile Select(string name, string technology, string current, out string error)
        {
            error = string.Empty;
            var packages = List(name, technology);
            if (packages.Count == 0)
            {
                error = "Nema paketa za " + name + "." + technology;
                return null;
            }

            var newest = packages.Select(p => p.NewVersion).OrderBy(v => new Version(v)).Last();
            // a package for this technology before one for any technology
            var candidates = packages.Where(p => p.NewVersion == newest).OrderBy(p => p.Technology.Length == 0).ToList();
            var package = newest == current
                ? candidates.FirstOrDefault(p => !p.IsDiff) ?? candidates.First()
                : candidates.FirstOrDefault(p => p.IsDiff && p.FromVersion == current) ?? candidates.FirstOrDefault(p => !p.IsDiff);
            if (package == null)
            {
                error = "Nema paketa " + name + "." + technology + " " + newest + " za verziju " + current;
            }

            return package;
        }

        private List<PackageFile> List(string name, string technology)
        {
            var result = new List<PackageFile>();
            if (string.IsNullOrWhiteSpace(name) || !Directory.Exists(PacketsFolder))
            {
                return result;
            }

            foreach (var path in Directory.GetFiles(PacketsFolder, name + ".*.apf"))
            {
                var package = PackageFile.Parse(path, name);
                if (package != null && (package.Technology.Length == 0 || package.Technology == technology))
                {
                    result.Add(package);
                }
            }

            return result;
        }

        private static string Hex(HashAlgorithm algorithm, byte[] data)
        {
            using (algorithm)
            {
                return string.Concat(algorithm.ComputeHash(data).Select(b => b.ToString("x2", CultureInfo.InvariantCulture)));
            }
        }

        public sealed class PackageFile
        {
            public string FullPath { get; private set; }
            public string FileName { get; private set; }
            public string Technology { get; private set; }
            public string NewVersion { get; private set; }
            public string FromVersion { get; private set; }
            public bool IsDiff { get; private set; }

            /// <summary>null when the name does not follow the store's naming for the project.</summary>
            public static PackageFile Parse(string path, string project)
            {
                var fileName = Path.GetFileName(path);
                if (!fileName.StartsWith(project + ".", StringComparison.Ordinal) || !fileName.EndsWith(".apf", StringComparison.Ordinal))
                {
                    return null;
                }

                var rest = fileName.Substring(project.Length + 1, fileName.Length - project.Length - 1 - ".apf".Length);
                var content = Path.GetExtension(rest).TrimStart('.');
                rest = Path.GetFileNameWithoutExtension(rest);
                var package = new PackageFile { FullPath = path, FileName = fileName, Technology = string.Empty };

                var firstDot = rest.IndexOf('.');
                if (firstDot > 0 && !char.IsDigit(rest[0]))
                {
                    package.Technology = rest.Substring(0, firstDot);
                    rest = rest.Substring(firstDot + 1);
                }

                if (content == "full")
                {
                    package.NewVersion = rest;
                }
                else if (content == "diff")
                {
                    var versions = rest.Split('_');
                    if (versions.Length != 2 || !VersionRegex.IsMatch(versions[1]))
                    {
                        return null;
                    }

                    package.IsDiff = true;
                    package.NewVersion = versions[0];
                    package.FromVersion = versions[1];
                }
                else
                {
                    return null;
                }

                return VersionRegex.IsMatch(package.NewVersion) ? package : null;
            }
        }
    }
}
