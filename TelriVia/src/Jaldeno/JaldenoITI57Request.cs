/*
 * Holds an ITI57 request as four string properties, each starting as null: server id, timestamp,
 * signer value and message body.
 */
using Pelneto.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Xml.Serialization;

namespace Pelneto.Jaldeno
{
    public class JaldenoITI57Request
    {
        public string ServerId { get; set; } = default;
        public string ServerTs { get; set; } = default;
        public string SignerMbo { get; set; } = default;
        public string MessageITI57 { get; set; } = default;
    }
}
