/*
 * Data object for an error report; RmqConnector.SendProblemAsync fills every property except
 * ServerId, which it leaves unset.
 */
namespace FenmeNexWs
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
    }
}
