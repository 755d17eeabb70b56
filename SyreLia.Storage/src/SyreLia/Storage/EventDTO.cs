/*
 * Data record for one event, which the repository inserts into and reads by Id from the events
 * collection; Last, Request, Result, ServerId and Note start as empty strings rather than null.
 */
using System;
namespace SyreLia.Storage
{
    public class EventDTO
    {
        /// <summary>
        /// LiteDB maps a property named Id to the document key, so FindEventByIdAsync looks events
        /// up by this value.
        /// </summary>
        public string? Id { get; set; }
        public DateTime CreatedTs { get; set; }
        public string? Category { get; set; }
        public string Last { get; set; } = string.Empty;
        public string? EventName { get; set; }
        public string Request { get; set; } = string.Empty;
        public string Result { get; set; } = string.Empty;
        public string? ExitStatus { get; set; }
        public string? Packet { get; set; }
        public string? Version { get; set; }
        public string ServerId { get; set; } = string.Empty;
        public string? RunId { get; set; }
        public string Note { get; set; } = string.Empty;
    }
}
