namespace FenmeNexWs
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
    }
}
