/*
 * Plain settable string properties for an action response: client timestamp, station, user,
 * product and runtime identifiers, action id and result.
 */
namespace FenmeNexWs
{
    public class ActionResponse
    {
        public string ClientTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        public string ProductVersion { get; set; }
        public string RuntimeEnvironment { get; set; }
        public string ActionId { get; set; }
        public string Result { get; set; }
    }
}
