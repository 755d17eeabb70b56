/*
 * Data object for the ready control message that RmqConnector.SendReadyAsync fills and sends.
 */
namespace FenmeNexWs
{
    public class Ready
    {
        public string ClientTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
    }
}
