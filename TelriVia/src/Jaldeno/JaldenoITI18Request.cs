/*
 * Holds an ITI18 request as four string properties, all starting as null: server id, server
 * timestamp, signer value and the message body.
 */
using Pelneto.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.IO.Compression;
using System.Security;
using System.Xml.Serialization;

namespace Pelneto.Jaldeno
{
    public class JaldenoITI18Request
    {
        public string ServerId { get; set; } = default;
        public string ServerTs { get; set; } = default;
        public string SignerMbo { get; set; } = default;
        public string MessageITI18 { get; set; } = default;        
    }
}
