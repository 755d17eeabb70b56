// Stand-in for the ALM server's packets resource, worked out from SyreLia's AlmProxy.GetPacketsInfoAsync:
// POST {StationId, MachineGuid} is answered {ts, packets: ["<Name>=<version>", ...]}, the newest version
// of each package in the packets folder (the .apf files PacketStore serves), with the X-aplilegion header.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace AlmServer
{
    public sealed class PacketsList
    {
        private readonly string _packetsFolder;

        public PacketsList(string packetsFolder)
        {
            _packetsFolder = Path.GetFullPath(packetsFolder);
        }

        public void Register(AlmHttpServer server)
        {
            server["packets"] = Packets;
        }

        public AlmResponse Packets(AlmRequest request)
        {
            var refused = request.ReadJsonPost(out JObject body);
            if (refused != null) return refused;
            var packages = Directory.Exists(_packetsFolder) ? Directory.GetFiles(_packetsFolder, "*.apf") : new string[0];
            var newest = packages
                .Select(p => Path.GetFileName(p).Split('.')[0])
                .Distinct()
                .Select(name => packages.Select(p => PacketStore.PackageFile.Parse(p, name)).Where(f => f != null)
                    .Select(f => f.NewVersion).OrderBy(v => new Version(v)).Select(v => name + "=" + v).LastOrDefault())
                .Where(p => p != null);
            var response = AlmResponse.Json(new JObject
            {
                ["ts"] = DateTime.UtcNow.ToString("yyyyMMddHHmmss"),
                ["packets"] = new JArray(newest),
            }.ToString());
            response.Headers[ReviewStore.AlmHeader] = "AlmServer";
            return response;
        }
    }
}
