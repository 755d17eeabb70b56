/*
 * Shape of the booking service's JSON reply. The handler deserializes it, rewrites the row dates,
 * and serializes it back under the same names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Pelneto.Enarucivanje
{
    public class EnarucivanjeResponse
    {

        [JsonProperty("data")]
        public List<EnarucivanjeData> Data { get; set; }

        [JsonProperty("isSuccessful")]
        public bool IsSuccessful { get; set; }

        [JsonProperty("errorDescription")]
        public string ErrorDescription { get; set; }
    }
}
