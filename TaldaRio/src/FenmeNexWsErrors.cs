/*
 * Collects the error codes sent over RabbitMQ together with readable text, for example through
 * IRmqConnector.SendError when a file cannot be assembled, signed or filtered. Each constant's
 * value is the string that goes on the wire. Renaming a constant changes nothing outside the code,
 * but changing a value changes what is sent.
 */
namespace TaldaRio
{
    public static class FenmeNexWsErrors
    {
        public const string UnknownRequest = "ERR_UNKNOWN_REQUEST";  // undefined wsType or wsAction
        /// <summary>
        /// Holds the same string as ActionDefinitions.ErrUnknownActionRequest, so change both
        /// together.
        /// </summary>
        public const string UnknownAction = "ERR_UNKNOWN_ACTION";  // undefined wsType or wsAction
        public const string DuplicateRequest = "ERR_DUPLICATE_REQUEST";
        public const string WrongUserId = "ERR_WRONG_USER_ID";
        public const string CurrentTsFormat = "ERR_CURRENT_TS_FORMAT_INVALID";
        public const string SizeFormat = "ERR_FILE_SIZE_FORMAT_INVALID";
        public const string PartSizeFormat = "ERR_PART_SIZE_FORMAT_INVALID";
        public const string CantCreateTempFolder = "ERR_CANT_CREATE_TEMP_FOLDER";
        public const string CantCreateDataFolder = "ERR_CANT_CREATE_FOLDER";
        public const string PartFormat = "ERR_FILE_PART_FORMAT_INVALID";
        public const string PartValue = "ERR_FILE_PART_VALUE";
        public const string HashMismatch = "ERR_FILE_HASH_MISMATCH";
        public const string CantWriteFile = "ERR_CANT_WRITE_FILE";
        public const string CantAssembleFile = "ERR_CANT_ASSEMBLE_FILE";
        public const string UnknownFileFilter = "ERR_UNKNOWN_FILTER_FOR_FILE";
        public const string CantSignFile = "ERR_CANT_SIGN_FILE";
        public const string CantApplyFilter = "ERR_CANT_APPLY_FILTER_ON_FILE";

        public const string EchoCannotBeEmpty = "ERR_EMPTY_ECHO_MESSAGE";
        public const string EchoNotAnswered = "ERR_ECHO_NOT_ANSWERED";
    }
}
