// Stand-in for the ALM server / package store: one request and one answer as the handlers see them.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlmServer
{
    /// <summary>One HTTP request, read whole, as handed to a resource handler.</summary>
    public sealed class AlmRequest
    {
        public string Method { get; set; }
        public string Resource { get; set; }
        public NameValueCollection Query { get; set; }
        public string Body { get; set; }
        public string RemoteAddress { get; set; }

        /// <summary>
        /// Reads the body of a JSON POST; gives the answer to send instead (405 or 400) when the
        /// request is no POST or its body no JSON object, else null.
        /// </summary>
        public AlmResponse ReadJsonPost(out JObject body)
        {
            body = null;
            if (Method != "POST")
            {
                return AlmResponse.Text(405, "POST");
            }

            try
            {
                body = JObject.Parse(Body);
                return null;
            }
            catch (JsonException e)
            {
                return AlmResponse.Text(400, e.Message);
            }
        }
    }

    /// <summary>The answer a resource handler gives; the server writes it out.</summary>
    public sealed class AlmResponse
    {
        public int StatusCode { get; set; } = 200;
        public string ContentType { get; set; } = "text/plain; charset=utf-8";
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();
        public byte[] Body { get; set; } = new byte[0];

        public static AlmResponse Text(int statusCode, string text)
        {
            return new AlmResponse { StatusCode = statusCode, Body = Encoding.UTF8.GetBytes(text ?? string.Empty) };
        }

        public static AlmResponse Json(string json)
        {
            return new AlmResponse { ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(json) };
        }
    }
}
