/*
 * Two string-only message payloads: Problem reports an error code and message with the station,
 * user, product version and a server id, while Ready carries only the timestamp, station and user.
 */
using EasyNetQ;
using Newtonsoft.Json;

namespace Pelneto.Rabbit
{
    public class Problem
    {
        public string ServerId { get; set; }
        public string ClientTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string ProductVersion { get; set; }
    } //~Problem

    public class Ready
    {
        public string ClientTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
    } //~Ready
}
