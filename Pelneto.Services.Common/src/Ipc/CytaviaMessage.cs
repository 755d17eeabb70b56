using System;
using System.Collections.Generic;


namespace Pelneto.Ipc
{
    /// <summary>
    /// Request sent between programs as JSON; the receiving server rejects it when Content or Name
    /// is null.
    /// </summary>
    public class CytaviaMessage
    {
        /// <summary>
        /// The type of message. Can be "stop", "ping", "card"
        /// </summary>
        public string MsgType { get; set; }
        /// <summary>
        /// Name of sender application
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// content of message, i.e. "card"
        /// </summary>
        public Dictionary<string, string> Content { get; set; }
        /// <summary>
        /// Message creation timestamp - not mandatorry field
        /// </summary>
        public DateTime UtcCreated { get; set; }
        /// <summary>
        /// UtcCreated is stamped at construction; the receiver copies it into the sender's
        /// LastSeen.
        /// </summary>
        public CytaviaMessage(string msgType, Dictionary<string, string> content, string name)
        {
            MsgType = msgType;
            Name = name;
            Content = content;
            UtcCreated = DateTime.UtcNow;
        }
    }
}
