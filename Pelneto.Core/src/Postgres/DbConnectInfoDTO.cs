/*
 * Holds a snapshot of PostgreSQL connection details (server start time, session user, catalog
 * encoding and collation, client and server endpoints, versions) as plain strings. Each value is
 * passed once to the constructor and then only read, because the setters are private and nothing
 * else in the class assigns them. Nothing is parsed or checked, so null or empty arguments are
 * stored as given.
 */
namespace Pelneto.Postgres
{
    ///<summary>
    ///Class that contains current informations about diffrent values of PostgreSQL DB connection
    ///</summary>
    public class DbConnectInfoDTO
    {
        /// <summary>
        /// Ports, addresses, start time and version are all kept as text, so a caller that needs a
        /// number or a date must parse it.
        /// </summary>
        public string ServerStartTime { get; private set; }
        public string SessionUser { get; private set; }
        public string CurrentCatalog { get; private set; }
        public string CurrentCatalogEncoding { get; private set; }
        public string CurrentCatalogCollation { get; private set; }
        public string CurrentCatalogCharType { get; private set; }
        public string ClientAddr { get; private set; }
        public string ClientPort { get; private set; }
        public string ServerAddr { get; private set; }
        public string ServerPort { get; private set; }
        public string ServerVersion { get; private set; }
        public string ClientEncoding { get; private set; }

        ///<summary>
        ///Constructs DbConnectInfoDTO object
        ///</summary>
        public DbConnectInfoDTO(string serverStartTime, string sessionUser, string currentCatalog,
            string currentCatalogEncoding, string currentCatalogCollation, string currentCatalogCharType,
            string clientAddr, string clientPort, string serverAddr, string serverPort,
            string serverVersion, string clientEncoding)
        {
            // Each argument goes to the property with the same position in the list, so swapping
            // two string arguments at a call site compiles but mixes the values.
            this.ServerStartTime = serverStartTime;
            this.SessionUser = sessionUser;
            this.CurrentCatalog = currentCatalog;
            this.CurrentCatalogEncoding = currentCatalogEncoding;
            this.CurrentCatalogCollation = currentCatalogCollation;
            this.CurrentCatalogCharType = currentCatalogCharType;
            this.ClientAddr = clientAddr;
            this.ClientPort = clientPort;
            this.ServerAddr = serverAddr;
            this.ServerPort = serverPort;
            this.ServerVersion = serverVersion;
            this.ClientEncoding = clientEncoding;
        }
    }
}
