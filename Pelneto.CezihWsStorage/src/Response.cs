/*
 * Stored response document keyed by Id; SentToOeTs equals StorageConventions.NotSentMark while it
 * is unsent, and ResponseReceivedTs orders the unsent ones for FindUnsentResponse.
 */
using Pelneto.Core.Types;
using LiteDB;

namespace Pelneto.CezihWsStorage
{
    public class Response
    {
        public string Id { get; set; }
        public int RacIzvOp { get; set; }
        public string UserId { get; set; }
        public string Result { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorCode { get; set; }
        public string ResponseReceivedTs { get; set; }
        public string SentToOeTs { get; set; }
    }
}
