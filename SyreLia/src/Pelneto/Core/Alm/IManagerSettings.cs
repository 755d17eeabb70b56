/*
 * Defines the JSON shapes exchanged for manager settings: a request naming station, machine and
 * setting, a response wrapper read from snake_case fields, per-setting entries with validity
 * bounds, and a packet list with a server timestamp.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Pelneto.Core.Alm
{ 
    /// <summary>
    /// Has no JsonProperty attributes, so Newtonsoft writes these members under their own names.
    /// </summary>
    public class ManagerSettingsRequestDTO
    {
        public string Debug { get; set; } = "0";
        public string StationId { get; set; }
        public string MachineGuid { get; set; }
        public string SettingName { get; set; }
    }

    public class ManagerSettingsResponseWrapperDTO
    {

        [JsonProperty("station_id")]
        public string StationId { get; set; }
        [JsonProperty("machine_guid")]
        public string MachineGuid { get; set; }
        [JsonProperty("setting_name")]
        public string SettingName { get; set; }
        [JsonProperty("ts")]
        public string ServerTs { get; set; }


        [JsonProperty("error")]
        public string Error { get; set; }


        /// <summary>
        /// Each key maps to a list of entries, which can carry different validity windows.
        /// </summary>
        [JsonProperty("settings")]
        public Dictionary<string, List<ProgramSettingDTO>> Settings { get; set; }

    }

    public class ProgramSettingDTO
    {
        [JsonProperty("not_before")]
        public string NotBefore { get; set; }

        [JsonProperty("not_after")]
        public string NotAfter { get; set; }

        [JsonProperty("section_values")]
        public Dictionary<string, string> SectionValue { get; set; }

    }


    public class PacketInfo
    {
        [JsonProperty("ts")]
        public string ServerTs { get; set; }
        [JsonProperty("packets")]
        public string[] Packets { get; set; }
    }
}
