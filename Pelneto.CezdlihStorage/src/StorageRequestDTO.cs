/*
 * One stored request, kept in the requests collection and looked up by Id; all of its timestamps
 * are strings.
 */
namespace Pelneto.CezdlihStorage
{
    public class StorageRequestDTO
    {
        public string Id { get; set; }
        public string PorukaId { get; set; }

        public string ServerRequestTs { get; set; }
        public string RequestReceivedTs { get; set; }
        /// <summary>
        /// Holds NotSentMark until the request is sent; FindUnsentRequest picks the matching record
        /// with the smallest ServerRequestTs.
        /// </summary>
        public string RequestSentTs { get; set; }
        public string UserId { get; set; }
        public string CezdlihRequest { get; set; }
        /// <summary>
        /// serijalizacija weblib request objekta.
        /// </summary>
        public string RequestJson { get; set; }
    }
}
