using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelneto.Enarucivanje
{
    /// <summary>
    /// One booked patient in the booking service's list. Only the dates are read (and rewritten to
    /// local time); every other field of the row is kept as it came and written back unchanged.
    /// </summary>
    public class EnarucivanjeData
    {
        [JsonProperty("datumRodjenja")]
        public DateTimeOffset DatumRodjenja { get; set; }

        [JsonProperty("datumTermina")]
        public DateTimeOffset DatumTermina { get; set; }

        [JsonProperty("datumSljedecegTermina")]
        public DateTimeOffset? DatumSljedecegTermina { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> Fields { get; set; }
    }
}
