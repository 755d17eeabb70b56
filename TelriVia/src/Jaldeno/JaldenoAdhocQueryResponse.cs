/*
 * Holds the result of an ad hoc query as plain string properties, with no behaviour of its own:
 * identifiers, registry response JSON, slots, registry objects, paging values and an error text.
 */
using Pelneto.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;


namespace Pelneto.Jaldeno
{
    public class JaldenoAdhocQueryResponse
    {
        /// <summary>
        /// The four identity properties start as null, since that is the default for string, while
        /// every payload property below starts as an empty string.
        /// </summary>
        public string ServerId { get; set; } = default;
        public string ClientTs { get; set; } = default;
        public string StationId { get; set; } = default;
        public string UserId { get; set; } = default;
        public string RegistryResponseJson { get; set; } = string.Empty;
        public string ResponseSlots { get; set; } = string.Empty;
        public string RegistryObjects { get; set; } = string.Empty;
        /// <summary>
        /// Paging values are stored as text, so callers must parse them before doing any
        /// arithmetic.
        /// </summary>
        public string StartIndex { get; set; } = string.Empty;
        public string TotalResultCount { get; set; } = string.Empty;
        public string Error { get; set; } = string.Empty;
    }
}
