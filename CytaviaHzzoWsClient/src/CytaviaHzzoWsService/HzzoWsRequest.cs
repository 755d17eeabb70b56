/*
 * Message shapes for the web-service exchange: a request carries an operation name, string
 * parameters and a timestamp, and a response carries error fields, message parts, a result and its
 * own timestamp.
 */
using Pelneto.Util;

namespace CytaviaHzzoWsService
{
    public class HzzoWsRequest
    {
        public string Op { get; set; }

        public string[] Params { get; set; }

        // timestamp
        public string t { get; set; }
    }

    public class HzzoWsResponse
    {
        /// <summary>
        /// Each response is stamped at creation with the current UTC time, so t needs no setting
        /// unless overwritten.
        /// </summary>
        public HzzoWsResponse()
        {
            t = DateTimeHelper.PyIsoDateTimeUtcNow();
        }
    
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string MessageType { get; set; }
        public string[] MessageElements{ get; set; }
        public string Result{ get; set; }
        // timestamp
        public string t { get; set; }
    }
}
