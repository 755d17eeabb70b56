/*
 * Holds the shared format rules for secrets files: the section header, the line and key-value
 * delimiters, and the uppercase key names that readers, writers and converters look up. It also
 * defines the folder name searched for configuration and the "T"/"F" encoding used for boolean
 * settings.
 */
namespace Pelneto.Security.Dl2
{
    public static class SecretConvention
    {
        /// <summary>
        /// Parsers skip this line when it matches exactly, and SerializeContent writes it as the
        /// first line.
        /// </summary>
        public const string SectionName = "[cezih]";

        public const string KeyValueDelimiter = "=";

        /// <summary>
        /// Only the newline separates items, so a line's text is split only at its first '=' and
        /// everything after that belongs to the value.
        /// </summary>
        public const string ItemDelimiter = "\n";

        public const string ContentServer = "SERVER";
        public const string ContentPort = "PORT";
        public const string ContentUseAmqps = "AMQPS";
        public const string ServerCommonName = "SERVERNAME";

        public const string CertPath = "CERTPATH";
        public const string CertPassPhrase = "CERTPASSPHRASE";
        public const string CAcertPath = "CA_CERTPATH";

        public const string ContentFenmeNexVHost = "CYTAVIA_VHOST";
        public const string ContentHzzoWsVHost = "HZZOWS_VHOST";
        public const string ContentSignerVHost = "SIGNER_VHOST";
        public const string ContentCezihWsVHost = "CEZIHWS_VHOST";
        public const string ContentZdravljeVHost = "ZDRAVLJE_VHOST";
        public const string ContentCezdlihVHost = "CEZDLIH_VHOST";
        public const string ContentJaldenoVHost = "JALDENO_VHOST";


        public const string ContentUser = "USER";
        public const string ContentPassword = "PASSWORD";
        public const string ContentPin = "PIN"; //pin za autentikaciju

        public const string ContentCardId = "CARDID"; //id kartice od doktora/djelatnika
        public const string ContentCardOwner = "OWNER"; //ime doktora/djelatnika & zdravstvena ustanova
        public const string ContentForProgram = "PROGRAMNAME"; //za koji program je konfiguracija
        public const string ContentCreatedWithVersion = "CREATEDWITH"; //u kojoj verziji programa je nastala konfiguracija

        /// <summary>
        /// Both FindForCardId and ReadFrom look for files in this subfolder of the startup path.
        /// </summary>
        public const string DefaultConfigurationFolder = "Config";

        /// <summary>
        /// Only the exact string "T" is true; "t", "True", null and blank text all give false.
        /// </summary>
        public static bool String2Bool(string value)
        {
            return !string.IsNullOrWhiteSpace(value) && value == "T";
        }

        public static string Bool2String(bool value)
        {
            return value ? "T" : "F";
        }
    }
}
