// Stand-in for the ALM server / package store: one request and one answer as the handlers see them.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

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
