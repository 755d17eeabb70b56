/*
 * Stored request document; Id is its key, and RequestSentTs equals StorageConventions.NotSentMark
 * while it is unsent, with ServerRequestTs ordering the unsent ones.
 */
using Pelneto.Core.Types;
using LiteDB;

namespace Pelneto.CezihWsStorage
{
    public class Request
    {
        public string Id { get; set; }
        public int RacIzvOp { get; set; }
        public string ServerRequestTs { get; set; }
        public string UserId { get; set; }
        public string RequestJson { get; set; }
        public string RequestReceivedTs { get; set; }
        public string RequestSentTs { get; set; }
    }
}
