// Stand-in for the ALM server's station resources, worked out from SyreLia's AlmProxy:
// - stations_insert {StationId, MachineGuid}: registers the station for that machine as
//   <data>/stations/<MachineGuid> (the first one registered stays) and answers "station_id=<id>";
// - alm_info {StationId, MachineGuid}: {ts, station (the one registered for the machine, or ""),
//   blocked + block_message (a file <data>/blocked/<station> holds the message), alm/store ("":
//   the caller keeps its addresses), alm_version, store_version};
// - manager_settings {StationId, MachineGuid, SettingName}: the ini text stored for the station
//   as <data>/manager_settings/<station>.ini, answered as {station_id, machine_guid, setting_name,
//   ts, settings: {"<section>": [{not_before, not_after, section_values: {key: value}}]}}; the keys
//   not_before/not_after of a section become the setting's time limits.
// Every answer carries the X-aplilegion header the caller requires.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlmServer
{
    public sealed class StationStore
    {
        private readonly string _dataFolder;
        private readonly object _gate = new object();

        public StationStore(string dataFolder)
        {
            _dataFolder = Path.GetFullPath(dataFolder);
        }

        public void Register(AlmHttpServer server)
        {
            server["alm_info"] = AlmInfo;
            server["stations_insert"] = StationsInsert;
            server["manager_settings"] = ManagerSettings;
        }

        private string DataFile(string folder, string name, string ext = "")
        {
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Contains(".."))
                return null;
            return Path.Combine(_dataFolder, folder, name + ext);
        }

        private string RegisteredStation(string machineGuid)
        {
            var file = DataFile("stations", machineGuid);
            return file != null && File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
        }

        private static AlmResponse Answer(AlmResponse response)
        {
            response.Headers[ReviewStore.AlmHeader] = "AlmServer";
            return response;
        }

        public AlmResponse AlmInfo(AlmRequest request)
        {
            var refused = request.ReadJsonPost(out JObject body);
            if (refused != null) return refused;
            var station = RegisteredStation((string)body["MachineGuid"]);
            var blockedFile = DataFile("blocked", station);
            var blocked = blockedFile != null && File.Exists(blockedFile);
            return Answer(AlmResponse.Json(new JObject
            {
                ["ts"] = DateTime.UtcNow.ToString("yyyyMMddHHmmss"),
                ["station"] = station,
                ["blocked"] = blocked,
                ["block_message"] = blocked ? File.ReadAllText(blockedFile) : string.Empty,
                ["force_new_guid"] = false,
                ["alm"] = string.Empty,
                ["alm_version"] = "1.0.0",
                ["store"] = string.Empty,
                ["store_version"] = "1.0.0",
            }.ToString()));
        }

        public AlmResponse StationsInsert(AlmRequest request)
        {
            var refused = request.ReadJsonPost(out JObject body);
            if (refused != null) return refused;
            var file = DataFile("stations", (string)body["MachineGuid"]);
            var station = (string)body["StationId"];
            if (file == null || DataFile("stations", station) == null)
                return AlmResponse.Text(400, "StationId i MachineGuid su obavezni");
            lock (_gate)
            {
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, station);
                }
                return Answer(AlmResponse.Text(200, "station_id=" + File.ReadAllText(file).Trim()));
            }
        }

        public AlmResponse ManagerSettings(AlmRequest request)
        {
            var refused = request.ReadJsonPost(out JObject body);
            if (refused != null) return refused;
            var station = (string)body["StationId"];
            var file = DataFile("manager_settings", station, ".ini");
            if (file == null)
                return AlmResponse.Text(400, "StationId je obavezan");
            var settings = new JObject();
            if (File.Exists(file))
            {
                foreach (var section in ParseIni(File.ReadAllLines(file)))
                {
                    var values = section.Value;
                    var setting = new JObject
                    {
                        ["not_before"] = Take(values, "not_before"),
                        ["not_after"] = Take(values, "not_after"),
                        ["section_values"] = JObject.FromObject(values),
                    };
                    settings[section.Key] = new JArray(setting);
                }
            }
            return Answer(AlmResponse.Json(new JObject
            {
                ["station_id"] = station,
                ["machine_guid"] = (string)body["MachineGuid"],
                ["setting_name"] = (string)body["SettingName"],
                ["ts"] = DateTime.UtcNow.ToString("yyyyMMddHHmmss"),
                ["settings"] = settings,
            }.ToString(Formatting.None)));
        }

        private static string Take(Dictionary<string, string> values, string key)
        {
            values.TryGetValue(key, out var value);
            values.Remove(key);
            return value ?? string.Empty;
        }

        /// <summary>"[section]" lines open a section, "key = value" lines fill it; ";" and "#" lines are comments.</summary>
        public static Dictionary<string, Dictionary<string, string>> ParseIni(IEnumerable<string> lines)
        {
            var result = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> current = null;
            foreach (var raw in lines.Select(l => l.Trim()))
            {
                if (raw.Length == 0 || raw[0] == ';' || raw[0] == '#') continue;
                if (raw[0] == '[' && raw.EndsWith("]"))
                {
                    current = new Dictionary<string, string>();
                    result[raw.Substring(1, raw.Length - 2).Trim()] = current;
                    continue;
                }
                var eq = raw.IndexOf('=');
                if (current != null && eq > 0)
                    current[raw.Substring(0, eq).Trim()] = raw.Substring(eq + 1).Trim();
            }
            return result;
        }
    }
}
