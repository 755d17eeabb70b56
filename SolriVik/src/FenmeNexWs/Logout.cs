/*
 * Data object for the logout control message that RmqConnector.SendLogoutAsync fills and sends.
 */
namespace FenmeNexWs
{
    public class Logout
    {
        public string ClientTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
    }
}
