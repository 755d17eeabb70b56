/*
 * A plain carrier of string properties sent at login; nothing here checks or converts any of them.
 */
namespace FenmeNexWs
{
    public class Login
    {
        public string ClientTs { get; set; }
        public string StationId { get; set; }
        public string UserId { get; set; }
        public string ProductVersion { get; set; }
        public string RuntimeEnvironment { get; set; }
        public string FriendlyName { get; set; }
        public string Version { get; set; }
        public string Subject { get; set; }
        public string Issuer { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// NotBefore and NotAfter are text, not dates, so whoever reads them must parse them in the
        /// format the sender chose.
        /// </summary>
        public string NotBefore { get; set; }
        public string NotAfter { get; set; }
        public string Thumbprint { get; set; }
        /// <summary>
        /// Aplikacijski protokol po kojem se pristupa RabbitMq poruzi  
        /// </summary>
        public string CytaviaProtoVer { get; set; }
    }
}
