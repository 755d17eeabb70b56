/*
 * One stored response, kept in the response collection and keyed by Id, with its error code, error
 * message and string timestamps.
 */
namespace Pelneto.CezdlihStorage
{
    public class StorageResponseDTO
    {
        public string Id { get; set; }
        public string PorukaId { get; set; }
        public string ResponseReceivedTs { get; set; }
        /// <summary>
        /// NotSentMark here marks the response as unsent; FindUnsentResponse orders these by
        /// ResponseReceivedTs.
        /// </summary>
        public string SentToOeTs { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorCode { get; set; }
        public string CezdlihRequest { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// serijalizacija weblib request objekta.
        /// </summary>
        public string ResultJson { get; set; }
    }
}
