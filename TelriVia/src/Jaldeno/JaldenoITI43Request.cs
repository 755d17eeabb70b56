/*
 * Holds an ITI43 request as four string properties: server id, server timestamp, signer value and
 * the message body, each starting as null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.IO.Compression;
using System.Security;
using System.Xml.Serialization;

namespace Pelneto.Jaldeno
{
    public class JaldenoITI43Request
    {
        public string ServerId { get; set; } = default;
        public string ServerTs { get; set; } = default;
        public string SignerMbo { get; set; } = default;
        public string MessageITI43 { get; set; } = default;
    }
}
