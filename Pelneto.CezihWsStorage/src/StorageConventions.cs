namespace Pelneto.CezihWsStorage
{
    public static class StorageConventions
    {
        public const string Title = "Pelneto.CezihWsStorage.net45";
        public const string InternalName = "CezihWsStorage";
        public const string Description = "Local Storage for TaldaRio";
        /// <summary>
        /// The repository ignores these two and uses the request and response pairs further down.
        /// </summary>
        public const int MaxRetries = 10;
        public const int WaitOnError = 50;

        /// <summary>
        /// history datoteke
        /// </summary>
        public const string MessagesFileType = "messages";

        /// <summary>
        /// prefix ime history datoteka colekcija
        /// </summary>
        public const string RequestCollectionName = "requests";
        /// <summary>
        /// The response collection name is singular while the request one is plural; renaming
        /// either one leaves documents already stored under the old name unread.
        /// </summary>
        public const string ResponseCollectionName = "response";

        /// <summary>
        /// Default podfolder za kije su pohranjeni message (request + response)
        /// </summary>
        public const string DefaultHistoryFolderName = "history";

        /// <summary>
        /// Period arhiviranja history datoteka
        /// </summary>
        public const string DefaultPartitionInterval = "1M"; // 1D, 1W, 1M, 1Q

        /// <summary>
        /// Broj zadržanih partitionsa
        /// </summary>
        public const int DefaultMaxPartitions = 3;

        /// <summary>
        /// Nulta vrijednost u Request.RequestSentTs ili Response.SentToOeTs koja označava da se transakcija nije izvršila
        /// </summary>
        public const string NotSentMark = "0";

        /// <summary>
        /// Secret za "šifriranje" lokalne baze podataka response memorije
        /// </summary>
        public const string EncryptWith = "<storage-password>";

        /// <summary>
        /// Retry counts are the number of retries after the first try; wait values are base delays
        /// in milliseconds.
        /// </summary>
        public const int MaxRequestRetries = 3;
        public const int WaitOnRequestError = 50;
        public const int MaxResponseRetries = 10;
        public const int WaitOnResponseError = 50;
    }
}
