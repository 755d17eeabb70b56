/*
 * Contract for time-partitioned storage of client configs, answers and messages, implemented by
 * SqliteRepository in this document. Callers start with Init, can switch the open partition by
 * date or by interval name, then read and write through the data methods. StopRepository ends
 * storage use.
 */
using Pelneto.Core.Types;
using CezihContracts.EntIk;
using CezihContracts.Entity;
using System;
using System.Collections.Generic;

namespace CezihSqlite.Repository
{
    public interface IRepository
    {
        string DataPath { get; }
        /// <summary>
        /// Start and end of the open partition, updated together with CurrentIsoInterval whenever a
        /// partition is opened.
        /// </summary>
        DateTimeOffset StartPartitionTs { get; }
        DateTimeOffset EndPartitionTs { get; }
        /// <summary>
        /// Name of the open period, the one AnswerFromClient.ClientStore carries.
        /// </summary>
        string CurrentIsoInterval { get; }
        bool Init();
        /// <summary>
        /// In SqliteRepository this returns true only when no storage call is running, and every
        /// later data call returns a default value.
        /// </summary>
        bool StopRepository();
        bool OpenInterval(string forInterval);
        /// <summary>
        /// A null date is passed straight to the interval calculation; the stores are reopened only
        /// when the interval name differs from the open one.
        /// </summary>
        bool OpenNewIntervalIfNeeded(DateTimeOffset? forDate = null);
        bool WriteConfig(ConfigEnvelope config);
        ConfigEnvelope GetConfigByUserId(string userId);
        bool WriteAnswer(IAnswerTransferData answer);
        bool SentAnswer(string ikAnswerId);
        List<IAnswerTransferData> FindUnsentAnswers();
        IEnumerable<IAnswerTransferData> FindAnswersForServerMsgId(string serverMsgId);
        bool WriteMessage(ICezihMessageEntity message);
        bool SentMessage(string serverMsgId, string ikMsgId);
        bool SentMessageIkMsgIds(string ikMsgId);
        bool SetMessageFlags(string serverMsgId, string messageFlags);
        List<ICezihMessageEntity> FindAllUnsentMessages();
        List<ICezihMessageEntity> FindAllMessagesByServerIds(List<string> serverMsgIds);
        List<ICezihMessageEntity> FindMessagesByServerId(string serverMsgId);
        List<ICezihMessageEntity> FindServerMsg(string ikMsgId);
        List<ICezihMessageEntity> FindUnsentIkMsgIds();
    }
}
