using EasyNetQ;
using Newtonsoft.Json;

namespace Pelneto.Rabbit
{
    /// <summary>
    /// Deserialized from the to-client queue; property names must match the sender's JSON.
    /// </summary>
    public class ActionRequest
    {
        /// <summary>
        /// Onaj koji je zahtijevao akciju od klijenta.  
        /// </summary>
        public string ServerId { get; set; }
        /// <summary>
        /// Vrijeme kada je akcija zahtijevana od klijenta.  
        /// </summary>
        public string ServerTs { get; set; }
        /// <summary>
        /// Id koji akciju jednoznačno identificira.  
        /// </summary>
        public string Action { get; set; }
        /// <summary>
        /// XML opis parametara akcije.  
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// Korisnik od kojeg akcija zatražena.  
        /// </summary>
        public string UserId { get; set; }
    } //~ActionRequest

    /// <summary>
    /// Sent back when an action finishes; ActionId should echo ActionRequest.Action so the server
    /// can pair the two.
    /// </summary>
    public class ActionResponse
    {
        /// <summary>
        /// Vrijeme kada je akcija završena na klijentu.  
        /// </summary>
        public string ClientTs { get; set; }
        /// <summary>
        /// Stanica na kojoj je akcija zatražena.  
        /// </summary>
        public string StationId { get; set; }
        /// <summary>
        /// Korisnik od kojeg akcija zatražena.  
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// Filled from the conventions so the server knows which client build answered.
        /// </summary>
        public string ProductVersion { get; set; }
        public string RuntimeEnvironment { get; set; }
        /// <summary>
        /// Id koji akciju jednoznačno identificira.  
        /// </summary>
        public string ActionId { get; set; }
        /// <summary>
        /// XML opis rezultata akcije.  
        /// </summary>
        public string Result { get; set; }
    } //~ActionResponse
}
