/*
 * Defines the stored shape of an ALM report: its id, descriptive text, first and last occurrence,
 * a failure counter and its sent state. The empty subclasses exist only to pick the collection a
 * report is stored in.
 */
using System;

namespace AlmRepository.Storage
{
    /// <summary>An ALM report kept until it is sent; the subclass names its kind.</summary>
    public class BaseEventDTO
    {
        public string Id { get; set; }
        public string Categories { get; set; }
        public string Context { get; set; }
        public string Content { get; set; }
        public string Description { get; set; }
        public string PacketName { get; set; }
        public string PacketVersion { get; set; }
        public string Card { get; set; }
        public DateTime FirstEventTs { get; set; }
        public DateTime LastEventTs { get; set; }
        public int FailCount { get; set; }
        /// <summary>
        /// Unsent-report queries match on this mark, so a new object counts as unsent until AlmId
        /// is changed.
        /// </summary>
        public string AlmId { get; set; } = AlmStorageConventions.NotSentMark;
        public DateTime SentTs { get; set; }
    }

    public class FatalEventDTO : BaseEventDTO { }
    public class ProblemEventDTO : BaseEventDTO { }
    public class ExceptionEventDTO : BaseEventDTO { }
}
