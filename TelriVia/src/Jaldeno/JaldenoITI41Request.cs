/*
 * Holds an ITI41 request as strings: server id, timestamp, signer value, the ITI41 message, a CDA
 * message and a document entry UUID.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.IO.Compression;
using System.Security;
using System.Xml.Serialization;

namespace Pelneto.Jaldeno
{
    public class JaldenoITI41Request
    {
        public string ServerId { get; set; } = default;
        public string ServerTs { get; set; } = default;
        public string SignerMbo { get; set; } = default;
        /// <summary>
        /// Both message bodies and the UUID start as null, so an unset value is null rather than
        /// empty.
        /// </summary>
        public string MessageITI41 { get; set; } = default;
        public string MessageCDA { get; set; } = default;
        public string DocumentEntryUUID { get; set; } = default;
    }
}
