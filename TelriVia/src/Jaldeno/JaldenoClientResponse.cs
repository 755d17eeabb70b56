/*
 * Holds a client response as strings: caller identity, registry response JSON, documents JSON and
 * an error text.
 */
using Pelneto.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;


namespace Pelneto.Jaldeno
{
    public class JaldenoClientResponse
    {
        /// <summary>
        /// The identity fields start as null, and the JSON and Error fields start as empty strings.
        /// </summary>
        public string ServerId { get; set; } = default;
        public string ClientTs { get; set; } = default;
        public string StationId { get; set; } = default;
        public string UserId { get; set; } = default;
        public string RegistryResponseJson { get; set; } = string.Empty;
        public string DocumentsJson { get; set; } = string.Empty;
        public string Error { get; set; } = string.Empty;
    }
}
