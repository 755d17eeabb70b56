/*
 * Keeps a small copy of a message's identifying fields for the sent-message pool: ids, creation
 * times, message type and send time. It can be built from the six values directly, or copied from
 * an ICezihMessageEntity that is guarded with Preconditions.CheckNotNull first. The copy does not
 * follow later changes to that entity.
 */
using System;
using Pelneto.Extensions;
using CezihContracts.Entity;
using CezihContracts.Metadata;

namespace CezihContracts.MessageCache
{
    public class CachedMessageInfo : ICachedMessageInfo
    {
        #region constructors

        public CachedMessageInfo(string serverId, string serverCreated, CezihMessage messageType, DateTime sent2ik, string ikMsgId, DateTime created)
        {
            ServerId = serverId;
            ServerCreated = serverCreated;
            MessageType = messageType;
            Sent2ik = sent2ik;
            IkMsgId = ikMsgId;
            Created = created;
        }

        public CachedMessageInfo(ICezihMessageEntity msg)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            ServerId = msg.ServerId;
            ServerCreated = msg.ServerCreated;
            MessageType = msg.MessageType;
            Sent2ik = msg.Sent2ik;
            IkMsgId = msg.IkMsgId;
            Created = msg.Created;
        }

        #endregion

        #region ICachedMessageInfo properties

        public string ServerId { get; private set; }

        public string ServerCreated { get; private set; }

        public CezihMessage MessageType { get; private set; }

        public DateTime Sent2ik { get; private set; }

        /// <summary>
        /// This is the only property with a public setter. SentMessagePool keys entries by IkMsgId
        /// at the time they are added, so changing it afterwards does not move the entry.
        /// </summary>
        public string IkMsgId { get; set; }

        public DateTime Created { get; private set; }

        #endregion
    }
}
