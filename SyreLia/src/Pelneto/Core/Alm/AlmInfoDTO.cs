/*
 * Server-side info read from JSON. Each property is bound to a short snake_case key through
 * Newtonsoft attributes. If blocked or force_new_guid is absent, it stays false.
 */
using Newtonsoft.Json;

namespace Pelneto.Core.Alm
{
    public class AlmInfoDTO
    {
        [JsonProperty("ts")]
        public string ServerTs { get; set; }
        [JsonProperty("store")]
        public string StoreAddress { get; set; }
        [JsonProperty("store_version")]
        public string StoreVersion { get; set; }
        [JsonProperty("alm")]
        public string AlmAddress { get; set; }
        [JsonProperty("alm_version")]
        public string AlmVersion { get; set; }
        [JsonProperty("station")]
        public string StationId { get; set; }
        [JsonProperty("blocked")]
        public bool IsBlocked { get; set; }
        [JsonProperty("block_message")]
        public string BlockMessage { get; set; }
        [JsonProperty("force_new_guid")]
        public bool ForceNewGuid { get; set; }
    }
}
