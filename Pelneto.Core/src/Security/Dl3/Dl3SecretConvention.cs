/*
 * Shared names for the dl3 format: the version written into file headers, the line and key/value
 * delimiters, and the uppercase keys under which each secret is stored. Dl3Secrets,
 * Dl3SecretsWriter and the DLVER handling in Dl3FileHandler all match against these.
 */
namespace Pelneto.Security.Dl3
{
    public static class Dl3SecretConvention
    {
        /// <summary>
        /// Written Base64-encoded into every file header and returned on read as the DLVER value.
        /// </summary>
        public const string SecretsVersion = "24.12.01";

        public const string OriginalSecretsVersion = "3.0.0";

        // Naziv dl3 tajnih podataka
        public const string SecretName = "dl3";

        // Delimiter između key-a i value-a u dl3 datotekama
        public const string KeyValueDelimiter = "=";

        // Line feed (delimiter između ključ/vrijednost parova u dl3 dokumentima)
        public const char ItemDelimiter = '\n';

        #region RabbitMq

        // RabbitMq
        public const string RmqServer = "RMQ_SERVER";
        public const string RmqPort = "RMQ_PORT";
        public const string RmqUseAmqps = "AMQPS";
        public const string RmqCertPath = "CERTPATH";
        public const string RmqCertPassPhrase = "CERTPASSPHRASE";
        public const string CAcertPath = "CA_CERTPATH";

        #endregion

        #region Pelneto

        // Pelneto
        public const string FenmeNexVHost = "CEZIH_VHOST";
        public const string HzzoWsVHost = "HZZOWS_VHOST";
        public const string SignerVHost = "SIGNER_VHOST";
        public const string CezihWsVHost = "CEZIHWS_VHOST";
        public const string CezdlihVHost = "CEZDLIH_VHOST";
        public const string JaldenoVHost = "JALDENO_VHOST";

        #endregion

        #region UserInfo

        public const string User = "USER";
        public const string Password = "PASSWORD";
        public const string Pin = "PIN";
        public const string CardId = "CARDID";
        public const string CardOwner = "OWNER";
        public const string UserId = "USERID";

        #endregion

        // Posljednja dl3 verzija
        public const string DlVersion = "DLVER";

        /// <summary>
        /// Only the exact text "T" counts as true; "t", "true", null and empty all give false, so
        /// values should be written with Bool2String to round-trip.
        /// </summary>
        public static bool String2Bool(string value)
        {
            return string.IsNullOrWhiteSpace(value) == false && value == "T";
        }

        public static string Bool2String(bool value)
        {
            return value ? "T" : "F";
        }
    }
}
