/*
 * Shares cached message info across callers in a thread-safe ConcurrentDictionary keyed by
 * IkMsgId. Lookups return null or an empty string when the id is not found.
 */
using System.Collections.Concurrent;
using Pelneto.Extensions;

namespace CezihContracts.MessageCache
{
    /// <summary>
    /// Freely accessible to all systems mediator
    /// </summary>
    public class SentMessagePool : ISentMessagePool
    {
        #region Private props

        private readonly ConcurrentDictionary<string, ICachedMessageInfo> _messagePool = new ConcurrentDictionary<string, ICachedMessageInfo>();

        #endregion

        #region ISentMessagePool methods

        public bool TryAdd(ICachedMessageInfo m)
        {
            Preconditions.CheckNotNull(m, nameof(m));
            // Returns true both when the entry is added and when the id is already present. In the
            // second case the existing entry is kept and m is discarded.
            return _messagePool.TryAdd(m.IkMsgId, m) || _messagePool.ContainsKey(m.IkMsgId);
        }

        public ICachedMessageInfo GetMessage(string ikMsgId)
        {
            _messagePool.TryGetValue(ikMsgId, out var msg);
            return msg;
        }


        public string GetServerMsgId(string ikMsgId)
        {
            return _messagePool.TryGetValue(ikMsgId, out var msg) ? msg.ServerId : string.Empty;
        }

        #endregion
    }
}
