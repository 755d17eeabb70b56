/*
 * Declares storage for outgoing messages: writing one, marking messages sent by server id or
 * IkMsgId, setting flags, and finding unsent ones or those matching server or IkMsgIds. Every
 * lookup returns a list, even a lookup for a single id.
 */
using System.Collections.Generic;

using CezihContracts.Entity;

namespace CezihSqlite.Repository
{
    // DbRepository for messages sent from the office software to EntIk
    public interface IMessageRepository
    {
        string FileName { get; }
        bool WriteMessage(ICezihMessageEntity message);
        bool SentMessage(string serverMsgId, string ikMsgId);
        bool SentMessageIkMsgIds(string ikMsgId);
        bool SetMessageFlags(string serverMsgId, string messageFlags);
        List<ICezihMessageEntity> FindAllUnsent();
        List<ICezihMessageEntity> FindAllByServerIds(List<string> serverMsgIds);
        List<ICezihMessageEntity> FindByServerId(string serverMsgId);
        List<ICezihMessageEntity> FindServerMsg(string ikMsgId);
        List<ICezihMessageEntity> FindUnsentIkMsgIds();
    }
}
