/*
 * Declares a cached summary of a sent message and a pool of such summaries looked up by IkMsgId.
 * TryAdd's bool reports whether the entry was added.
 */
using System;
using CezihContracts.Metadata;

namespace CezihContracts.MessageCache
{
    public interface ICachedMessageInfo
    {
        string ServerId { get; }
        string ServerCreated { get; }
        CezihMessage MessageType { get; }
        DateTime Sent2ik { get; }
        /// <summary>
        /// The only settable member of the summary.
        /// </summary>
        string IkMsgId { get; set; }
        DateTime Created { get; }
    }

    public interface ISentMessagePool
    {
        bool TryAdd(ICachedMessageInfo m);
        ICachedMessageInfo GetMessage(string ikMsgId);
        string GetServerMsgId(string ikMsgId);
    }
}
