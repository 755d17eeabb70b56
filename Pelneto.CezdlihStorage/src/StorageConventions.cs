/*
 * Shared constants for the repository: the file and collection names, partition defaults, the mark
 * for an unsent message, and retry figures.
 */
namespace Pelneto.CezdlihStorage
{
    public static class StorageConventions
    {
        // nije implementirano, prebačeno na backoff
        public const int MaxRetries = 10;
        public const int WaitOnError = 50;

        public const string CezdlihStorageName = "CezdlihStorage";
        public const string MessagesFileType = "messages";
        public const string RequestCollectionName = "requests";
        public const string ResponseCollectionName = "response";
        public const string DefaultHistoryFolderName = "history";
        public const string DefaultPartitionInterval = "1M";
        public const int DefaultMaxPartitions = 3;

        /// <summary>
        /// A RequestSentTs or SentToOeTs equal to this value is what the unsent queries select.
        /// </summary>
        public const string NotSentMark = "0";

        public const string EncryptWith = "<storage-password>";

        /// <summary>
        /// These match the 3 and 10 retries in CezdlihRepository's default policies.
        /// </summary>
        public const int MaxRequestRetries = 3;
        public const int WaitOnRequestError = 50;
        public const int MaxResponseRetries = 10;
        public const int WaitOnResponseError = 50;
    }
}
