// Stand-in for the ALM server's asset resources, worked out from SyreLia's AssetStoreProxy. The
// assets are the files in <data>/assets/<AssetType>/<card>/ (an asset kept for no card:
// <data>/assets/<AssetType>/):
// - assets_info {StationId, MachineGuid, AssetType, Server, Card, AssetName}: {ts, asset_type,
//   server, card, station, assets: {name: {date, size, sha512}}}, size and SHA-512 (lowercase hex)
//   computed from the files, only AssetName when one is named;
// - asset?name=&t=&card=&server=&station=&m=: the file itself;
// - asset_ok {StationId, MachineGuid, AssetType, Server, Card, AssetName}: appended to
//   <data>/asset_ok.jsonl.
// Every answer carries the X-aplilegion header the caller requires.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlmServer
{
    public sealed class AssetStore
    {
        private readonly string _dataFolder;
        private readonly object _gate = new object();

        public AssetStore(string dataFolder)
        {
            _dataFolder = Path.GetFullPath(dataFolder);
        }

        public void Register(AlmHttpServer server)
        {
            server["assets_info"] = AssetsInfo;
            server["asset"] = Asset;
            server["asset_ok"] = AssetOk;
        }

        private string Folder(string assetType, string card)
        {
            foreach (var part in new[] { assetType, card })
                if (part == null || part.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || part.Contains(".."))
                    return null;
            return Path.Combine(_dataFolder, "assets", assetType, card);
        }

        private static AlmResponse Answer(AlmResponse response)
        {
            response.Headers[ReviewStore.AlmHeader] = "AlmServer";
            return response;
        }

        public AlmResponse AssetsInfo(AlmRequest request)
        {
            var refused = request.ReadJsonPost(out JObject body);
            if (refused != null) return refused;
            var folder = Folder((string)body["AssetType"], (string)body["Card"] ?? string.Empty);
            if (folder == null) return AlmResponse.Text(400, "AssetType/Card");
            var name = (string)body["AssetName"];
            var assets = new JObject();
            var files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            foreach (var file in files.Where(f => string.IsNullOrEmpty(name) || Path.GetFileName(f) == name))
            {
                using (var sha = SHA512.Create())
                    assets[Path.GetFileName(file)] = new JObject
                    {
                        ["date"] = File.GetLastWriteTimeUtc(file).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
                        ["size"] = new FileInfo(file).Length.ToString(CultureInfo.InvariantCulture),
                        ["sha512"] = string.Concat(sha.ComputeHash(File.ReadAllBytes(file)).Select(b => b.ToString("x2", CultureInfo.InvariantCulture))),
                    };
            }
            return Answer(AlmResponse.Json(new JObject
            {
                ["ts"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
                ["asset_type"] = body["AssetType"],
                ["server"] = body["Server"],
                ["card"] = body["Card"],
                ["station"] = body["StationId"],
                ["assets"] = assets,
            }.ToString()));
        }

        public AlmResponse Asset(AlmRequest request)
        {
            var folder = Folder(request.Query["t"], request.Query["card"] ?? string.Empty);
            var name = request.Query["name"];
            if (folder == null || string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return AlmResponse.Text(400, "name/t/card");
            var file = Path.Combine(folder, name);
            if (!File.Exists(file)) return AlmResponse.Text(404, name);
            return Answer(new AlmResponse { ContentType = "application/octet-stream", Body = File.ReadAllBytes(file) });
        }

        public AlmResponse AssetOk(AlmRequest request)
        {
            var refused = request.ReadJsonPost(out JObject body);
            if (refused != null) return refused;
            lock (_gate)
            {
                Directory.CreateDirectory(_dataFolder);
                File.AppendAllText(Path.Combine(_dataFolder, "asset_ok.jsonl"), body.ToString(Formatting.None) + "\n");
            }
            return Answer(AlmResponse.Text(200, "ok"));
        }
    }
}
