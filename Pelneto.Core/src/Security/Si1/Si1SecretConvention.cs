/*
 * Holds the byte values, sizes and keywords shared by Si1FileHandler, Si1SecretContent and
 * Si1Secrets, so the writer and the reader of the si1 format must agree on each of them.
 */
namespace Pelneto.Security.Si1
{
    public static class Si1SecretConvention
    {
        public const string SecretsVersion =
            "24.05.01";
        public const string SecretName = "si1";

        public const string KeyValueDelimiter = "=";
        /// <summary>
        /// Length of the lead-in before the first header delimiter; the reader seeks to HeaderStart
        /// + 1.
        /// </summary>
        public const int HeaderStart = 19; // 0x13
        public const byte FieldDelimiter = 0x1E;
        public const byte EndOfFile = 0x1A;
        public const byte KeyFieldDelimiter = 0x1F;
        public const byte EmptyContentByte = 0x3;
        public const byte ItemDelimiter = 0x1D;

        public const int KeyLength = 32;
        /// <summary>
        /// Key size in bits for a KeyLength of 32 bytes: 32 * 8 = 256.
        /// </summary>
        public const int KeySize = KeyLength * 8; // KeySize must be euqal to KeyLength * 8

        public const int MinFileSize = 4 * 1024 - 1;
        public const int MaxFileSize = 64 * 1024;

        /// <summary>
        /// The keywords are upper case because Deserialize upper-cases every key and Si1Secrets
        /// matches them exactly.
        /// </summary>
        public const string KwStationId = "STATION_ID";
        public const string KwMachineGuid = "MACHINE_GUID";
        public const string KwFromTs = "FROM_TS";
        public const string KwToTs = "TO_TS";

        public const string KwKeyPassword = "KEY_PASSWORD";
        public const string KwKeyFilename = "KEY_FILENAME";
        public const string KwKeyContent = "KEY_CONTENT";
        public const string KwKeySha512Hex = "KEY_SHA512HEX";
        public const string KwKeySize = "KEY_SIZE";

        /// <summary>
        /// Only the exact string "T" is true; "t", "F", empty and null all give false.
        /// </summary>
        public static bool String2Bool(string value) => !string.IsNullOrWhiteSpace(value) && value == "T";

        public static string Bool2String(bool value) => value ? "T" : "F";
    }
}
