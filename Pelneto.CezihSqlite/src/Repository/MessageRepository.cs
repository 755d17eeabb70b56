/*
 * Keeps CEZIH message records in the SQLite messages table, one row per server_msg_id, and tracks
 * how far each row has got through the ik_msg_id, sent2ik and sent2apli_cezih columns.
 * WriteMessage checks whether a row exists and then inserts or overwrites it, all inside one
 * transaction. Rows with empty ik_msg_id and flags are returned by FindAllUnsent. Once SentMessage
 * gives a row a non-empty ik_msg_id, it is returned by FindUnsentIkMsgIds until
 * SentMessageIkMsgIds stamps sent2apli_cezih. Readers map columns by position and convert rows
 * through SqliteAdapter. Every connection is opened through RepositoryBase's retry policies.
 */
using Pelneto.Log;
using CezihContracts.Entity;
using Newtonsoft.Json;
using Polly.Registry;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;

namespace CezihSqlite.Repository
{
    public class MessageRepository : RepositoryBase, IMessageRepository
    {
 
        /// <summary>
        /// Values bind by name, so column order here does not matter; sent2ik, ik_msg_id, created
        /// and sent2apli_cezih are not listed, so a new row gets whatever the table itself supplies
        /// for them.
        /// </summary>
        private const string InsertMessageSql = @"INSERT INTO messages(server_msg_id,server_created,original_created,msg_xml,overseer_type,overseer_id,
                recipient_id,recipient_first_name,recipient_last_name,recipient_organisation_id,
                message_type,message_flags,medical_facility,medical_team,medical_activity,recipients,prescriber_code)
            VALUES(:server_msg_id,:server_created,:original_created,:msg_xml,:overseer_type,:overseer_id,
                :recipient_id,:recipient_first_name,:recipient_last_name,:recipient_organisation_id,
                :message_type,:message_flags,:medical_facility,:medical_team,:medical_activity,:recipients,:prescriber_code);";

        /// <summary>
        /// Overwrites every data column of an existing row but leaves sent2ik, ik_msg_id, created
        /// and sent2apli_cezih alone, so rewriting a message that was already sent keeps its
        /// sending state.
        /// </summary>
        private const string UpdateMessageSql = @"UPDATE messages SET server_created=:server_created,original_created=:original_created,msg_xml=:msg_xml,overseer_type=:overseer_type,overseer_id=:overseer_id,
                recipient_id=:recipient_id,recipient_first_name=:recipient_first_name,recipient_last_name=:recipient_last_name,recipient_organisation_id=:recipient_organisation_id,
                message_type=:message_type,message_flags=:message_flags,medical_facility=:medical_facility,medical_team=:medical_team,medical_activity=:medical_activity,recipients=:recipients,prescriber_code=:prescriber_code
            WHERE server_msg_id=:server_msg_id;";

        /// <summary>
        /// CURRENT_TIMESTAMP is SQLite's UTC time as text in YYYY-MM-DD HH:MM:SS form, set by the
        /// database rather than passed in.
        /// </summary>
        private const string SentMessageSql = @"UPDATE messages SET sent2ik=CURRENT_TIMESTAMP,ik_msg_id=:ik_msg_id WHERE server_msg_id=:server_msg_id;";

        /// <summary>
        /// Flags are replaced whole, not merged; any non-empty value takes the row out of
        /// GetUnsentMessagesSql, which requires message_flags=''.
        /// </summary>
        private const string SetMessageFlagsSql = @"UPDATE messages SET message_flags=:message_flags WHERE server_msg_id=:server_msg_id;";


        /// <summary>
        /// Matches by ik_msg_id, not server_msg_id, so every row carrying that id is stamped.
        /// </summary>
        private const string SentMessageSentSql = @"UPDATE messages SET sent2apli_cezih=CURRENT_TIMESTAMP WHERE ik_msg_id=:ik_msg_id;";

        /// <summary>
        /// A row counts as unsent only while both ik_msg_id and message_flags are empty strings;
        /// ORDER BY compares server_created as stored text, so it gives time order only if that
        /// text sorts that way.
        /// </summary>
        private const string GetUnsentMessagesSql = @"SELECT server_msg_id,server_created,msg_xml,overseer_type,overseer_id,
                   recipient_id,recipient_first_name,recipient_last_name,recipient_organisation_id,
                   message_type,sent2ik,ik_msg_id,created,original_created,medical_facility,medical_team,medical_activity,recipients,prescriber_code,
                   message_flags
            FROM messages
            WHERE ik_msg_id='' AND message_flags=''
            ORDER BY server_created;";

        /// <summary>
        /// Rows that already have an ik_msg_id but whose sent2apli_cezih is still empty.
        /// </summary>
        private const string FindUnsentIkMsgIdsSql = @"SELECT server_msg_id,server_created,msg_xml,overseer_type,overseer_id,
                   recipient_id,recipient_first_name,recipient_last_name,recipient_organisation_id,
                   message_type,sent2ik,ik_msg_id,created,original_created,medical_facility,medical_team,medical_activity,recipients,prescriber_code,
                   message_flags
            FROM messages
            WHERE sent2apli_cezih='' AND ik_msg_id != ''
            ORDER BY server_created;";

        /// <summary>
        /// Used only as an existence check; SQLite returns COUNT(*) as a 64-bit integer, which is
        /// why WriteMessage reads it as long.
        /// </summary>
        private const string SelectMessagesSql = @"SELECT COUNT(*) AS count FROM messages WHERE server_msg_id=:server_msg_id;";

        /// <summary>
        /// {0} is replaced with a comma-separated list of generated parameter names, never with the
        /// ids themselves, so the ids stay bound parameters.
        /// </summary>
        private const string GetMessagesSql = @"SELECT server_msg_id,server_created,msg_xml,overseer_type,overseer_id,
                   recipient_id,recipient_first_name,recipient_last_name,recipient_organisation_id,
                   message_type,sent2ik,ik_msg_id,created,original_created,medical_facility,medical_team,medical_activity,recipients,prescriber_code,
                   message_flags
            FROM messages
            WHERE server_msg_id IN ({0});";

        /// <summary>
        /// Returns every row with that ik_msg_id; there can be more than one.
        /// </summary>
        private const string GetMessagesSqlByIkMsgId = @"SELECT server_msg_id,server_created,msg_xml,overseer_type,overseer_id,
                   recipient_id,recipient_first_name,recipient_last_name,recipient_organisation_id,
                   message_type,sent2ik,ik_msg_id,created,original_created,medical_facility,medical_team,medical_activity,recipients,prescriber_code,
                   message_flags
            FROM messages
            WHERE ik_msg_id=:ik_msg_id;";

        /// <summary>
        /// {0} receives the old file path with single quotes doubled; the attached file is then
        /// reachable as old in CopyRecordsSql.
        /// </summary>
        private const string AttachDbSql = @"ATTACH '{0}' AS old";
        /// <summary>
        /// Clears only main.messages; the attached database is not touched.
        /// </summary>
        private const string EmptyMessagesSql = @"DELETE FROM main.messages;"; 
        /// <summary>
        /// Only rows without an ik_msg_id are copied from the attached store, with their timestamps
        /// and flags as they are. A server_msg_id already present in main is skipped, not
        /// merged.
        /// </summary>
        private const string CopyRecordsSql = @"INSERT INTO main.messages(server_msg_id,server_created,msg_xml,overseer_type,overseer_id,recipient_id,recipient_first_name,recipient_last_name,recipient_organisation_id,
message_type,sent2ik,ik_msg_id,created,original_created,medical_facility,medical_team,medical_activity,recipients,prescriber_code,message_flags)
SELECT server_msg_id,server_created,msg_xml,overseer_type,overseer_id,recipient_id,recipient_first_name,recipient_last_name,recipient_organisation_id,
message_type,sent2ik,ik_msg_id,created,original_created,medical_facility,medical_team,medical_activity,recipients,prescriber_code,message_flags
FROM old.messages o
WHERE ik_msg_id=''
AND NOT EXISTS (SELECT 1 FROM main.messages m WHERE m.server_msg_id = o.server_msg_id)
ORDER BY server_created;";

        private readonly ISqliteSchemaUpgrader MySchemaUpgrader;

        public MessageRepository(
            ISqliteSchemaUpgrader schemaUpgrader,
            ILogger logger,
            string fileName,
            string password = "",
            IReadOnlyPolicyRegistry<string> registry = null)
            : base("MessageRepository", fileName, logger, password, registry)
        {
            MySchemaUpgrader = schemaUpgrader;
            // Called after the base constructor because it needs FileName and ConnectionString;
            // with a blank file name, ConnectionString is still null at this point.
            MySchemaUpgrader.Setup("MessageRepository", FileName, ConnectionString);
        }

        /// <summary>
        /// Returns true when exactly one row was inserted or updated. updateRecord first holds
        /// whether the row existed but is then overwritten by the write result, so the return value
        /// does not tell the caller which branch ran. If either command throws, the transaction is
        /// disposed without a commit and rolled back, so no partial write is kept.
        /// </summary>
        public bool WriteMessage(ICezihMessageEntity message)
        {
            bool updateRecord = false;

            MessageInSqlite converted = SqliteAdapter.ConvertToSqliteMessage(message);

            using (SQLiteConnection con = GetOpenConnection(ConnectionString))
            {
                //transakcija za atomic commit: select, na kraju update ili insert => potreban CloseConnection
                using (SQLiteTransaction transaction = con.BeginTransaction())
                {
                    //Provjeri postoji li zapis
                    using (SQLiteCommand cmndp = new SQLiteCommand(SelectMessagesSql, con))
                    {
                        SqliteExecutor.AddStringParameter(cmndp, "server_msg_id", converted.server_msg_id);
                        long rowexist = ExecuteScalar<long>(cmndp);
                        updateRecord = (0 < rowexist);
                    }

                    // Chosen by the count above: a count of 0 gives INSERT, and 1 or more gives an
                    // UPDATE of the row with that server_msg_id.
                    string sql = (updateRecord ? UpdateMessageSql : InsertMessageSql);
                    using (SQLiteCommand cmnd = new SQLiteCommand(sql, con))
                    {
                        SqliteExecutor.AddStringParameter(cmnd, "server_msg_id", converted.server_msg_id);
                        SqliteExecutor.AddStringParameter(cmnd, "server_created", converted.server_created);
                        SqliteExecutor.AddStringParameter(cmnd, "original_created", converted.original_created);
                        SqliteExecutor.AddStringParameter(cmnd, "msg_xml", converted.msg_xml);
                        SqliteExecutor.AddStringParameter(cmnd, "overseer_type", converted.overseer_type);
                        SqliteExecutor.AddStringParameter(cmnd, "overseer_id", converted.overseer_id);
                        SqliteExecutor.AddStringParameter(cmnd, "recipient_id", converted.recipient_id);
                        SqliteExecutor.AddStringParameter(cmnd, "recipient_first_name", converted.recipient_first_name);
                        SqliteExecutor.AddStringParameter(cmnd, "recipient_last_name", converted.recipient_last_name);
                        SqliteExecutor.AddStringParameter(cmnd, "recipient_organisation_id",
                            converted.recipient_organisation_id);
                        // message_type is the only value bound as an integer; all the others are
                        // text.
                        SqliteExecutor.AddIntegerParameter(cmnd, "message_type", converted.message_type);
                        SqliteExecutor.AddStringParameter(cmnd, "message_flags", converted.message_flags);
                        SqliteExecutor.AddStringParameter(cmnd, "medical_facility", converted.medical_facility);
                        SqliteExecutor.AddStringParameter(cmnd, "medical_team", converted.medical_team);
                        SqliteExecutor.AddStringParameter(cmnd, "medical_activity", converted.medical_activity);
                        SqliteExecutor.AddStringParameter(cmnd, "recipients", converted.recipients);
                        SqliteExecutor.AddStringParameter(cmnd, "prescriber_code", converted.prescriber_code);
                        updateRecord = (1 == ExecuteTransactionNonQuery(cmnd));
                    }

                    transaction.Commit();
                }
            }

            return updateRecord;
        }
 

        /// <summary>
        /// Stores the given ikMsgId and stamps sent2ik, and returns false when no row has
        /// serverMsgId. With a non-empty ikMsgId, the row then leaves FindAllUnsent and, while
        /// sent2apli_cezih is empty, appears in FindUnsentIkMsgIds.
        /// </summary>
        public bool SentMessage(string serverMsgId, string ikMsgId)
        {
            using (SQLiteConnection con = GetOpenConnection(ConnectionString))
            {
                using (SQLiteCommand cmnd = new SQLiteCommand(SentMessageSql, con))
                {
                    SqliteExecutor.AddStringParameter(
                        SqliteExecutor.AddStringParameter(cmnd, "ik_msg_id", ikMsgId),
                        "server_msg_id", serverMsgId);
                    return (1 == ExecuteTransactionNonQuery(cmnd));
                }
            }
        }

        /// <summary>
        /// Returns true only when exactly one row matched serverMsgId.
        /// </summary>
        public bool SetMessageFlags(string serverMsgId, string messageFlags)
        {
            using (SQLiteConnection con = GetOpenConnection(ConnectionString))
            {
                using (SQLiteCommand cmnd = new SQLiteCommand(SetMessageFlagsSql, con))
                {
                    SqliteExecutor.AddStringParameter(
                        SqliteExecutor.AddStringParameter(cmnd, "message_flags", messageFlags),
                        "server_msg_id", serverMsgId);
                    return (1 == ExecuteTransactionNonQuery(cmnd));
                }
            }
        } 

        /// <summary>
        /// Returns true only when exactly one row carried ikMsgId. If several rows share it, all of
        /// them are stamped but the result is false; if none do, nothing changes.
        /// </summary>
        public bool SentMessageIkMsgIds(string ikMsgId)
        {
            using (SQLiteConnection con = GetOpenConnection(ConnectionString))
            {
                using (SQLiteCommand cmnd = new SQLiteCommand(SentMessageSentSql, con))
                {
                    SqliteExecutor.AddStringParameter(cmnd, "ik_msg_id", ikMsgId);
                    return (1 == ExecuteTransactionNonQuery(cmnd));
                }
            }
        }

        public List<ICezihMessageEntity> FindUnsentIkMsgIds()
        {
            return ReadMessages(FindUnsentIkMsgIdsSql);
        }

        public List<ICezihMessageEntity> FindAllUnsent()
        {
            return ReadMessages(GetUnsentMessagesSql);
        }

        /// <summary>
        /// Builds one placeholder per id. For example, ids ["a","b"] give IN
        /// (:server_msg_id0,:server_msg_id1), bound to "a" and "b".
        /// </summary>
        public List<ICezihMessageEntity> FindAllByServerIds(List<string> serverMsgIds)
        {
            // An empty list becomes a single empty id, so the IN list always has a placeholder and
            // only rows whose server_msg_id is '' can match.
            List<string> values = serverMsgIds.Count == 0 ? new List<string> { string.Empty } : serverMsgIds;
            List<string> names = new List<string>();
            for (int i = 0; i < values.Count; i++)
            {
                names.Add(":server_msg_id" + i.ToString(CultureInfo.InvariantCulture));
            }

            string ids = string.Join(",", names);
            string sql = string.Format(CultureInfo.InvariantCulture, GetMessagesSql, ids);
            return ReadMessages(sql, cmd =>
            {
                // These names must line up, index by index, with the placeholders built above; a
                // null id is bound as an empty string.
                for (int i = 0; i < values.Count; i++)
                {
                    SqliteExecutor.AddStringParameter(cmd, "server_msg_id" + i.ToString(CultureInfo.InvariantCulture),
                        values[i] ?? string.Empty);
                }
            });
        }

        /// <summary>
        /// Reuses the IN query with a single placeholder; a null id is searched as the empty
        /// string.
        /// </summary>
        public List<ICezihMessageEntity> FindByServerId(string serverMsgId)
        {
            string sql = string.Format(CultureInfo.InvariantCulture, GetMessagesSql,
                ":server_msg_id");
            return ReadMessages(sql,
                cmd => SqliteExecutor.AddStringParameter(cmd, "server_msg_id", serverMsgId ?? string.Empty));
        }

        /// <summary>
        /// Opens its own connection per call and runs the open, the query and the read all under
        /// SqliteReadPolicy. Rows are collected as MessageInSqlite and turned into entities only
        /// after the policy finishes. Ordinals 0 to 19 follow the column list shared by the SELECT
        /// constants above, so any query passed in must list those columns in that order.
        /// </summary>
        private List<ICezihMessageEntity> ReadMessages(string messagesSql, Action<SQLiteCommand> addParameters = null)
        {
            List<MessageInSqlite> messages = new List<MessageInSqlite>();

            SqliteReadPolicy.Execute(() =>
            {
                using (SQLiteConnection con = GetOpenConnection(ConnectionString))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(messagesSql, con))
                    {
                        // Parameters are added before the debug log line so that the logged
                        // command shows them.
                        addParameters?.Invoke(cmd);

                        string op = $"ReadMessages {con.DataSource}";
                        Logger.LogDebug(op, () => LogFormatter.FormatDbCommand(cmd));

                        using (SQLiteDataReader r = cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                MessageInSqlite m = new MessageInSqlite
                                {
                                    server_msg_id = r.GetString(0),
                                    server_created = r.GetString(1),
                                    msg_xml = r.GetString(2),
                                    overseer_type = r.GetString(3),
                                    overseer_id = r.GetString(4),
                                    recipient_id = r.GetString(5),
                                    recipient_first_name = r.GetString(6),
                                    recipient_last_name = r.GetString(7),
                                    recipient_organisation_id = r.GetString(8),
                                    message_type = r.GetInt32(9),
                                    sent2ik = r.GetString(10),
                                    ik_msg_id = r.GetString(11),
                                    created = r.GetString(12),
                                    original_created = r.GetString(13),
                                    medical_facility = r.GetString(14),
                                    medical_team = r.GetString(15),
                                    medical_activity = r.GetString(16),
                                    recipients = r.GetString(17),
                                    prescriber_code = r.GetString(18),
                                    message_flags = r.GetString(19)
                                };
                                messages.Add(m);
                            }
                        }
                    }
                }
            });

            return SqliteAdapter.ConvertFromSqliteMessages(messages);
        }

        /// <summary>
        /// Follows the same reading steps as ReadMessages but with the ik_msg_id query; the column
        /// mapping is repeated here and must be changed together with the one in ReadMessages.
        /// </summary>
        public List<ICezihMessageEntity> FindServerMsg(string ikMsgId)
        {
            List<MessageInSqlite> messages = new List<MessageInSqlite>();

            SqliteReadPolicy.Execute(() =>
            {
                using (SQLiteConnection con = GetOpenConnection(ConnectionString))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(GetMessagesSqlByIkMsgId, con))
                    {
                        // 02.2022 - dodano, jer query nije radio bez toga (ik_msg_id=":ik_msg_id")
                        SqliteExecutor.AddStringParameter(cmd, "ik_msg_id", ikMsgId);

                        string op = $"FindServerMsg {con.DataSource}";
                        Logger.LogDebug(op, () => LogFormatter.FormatDbCommand(cmd));

                        using (SQLiteDataReader r = cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                MessageInSqlite m = new MessageInSqlite
                                {
                                    server_msg_id = r.GetString(0),
                                    server_created = r.GetString(1),
                                    msg_xml = r.GetString(2),
                                    overseer_type = r.GetString(3),
                                    overseer_id = r.GetString(4),
                                    recipient_id = r.GetString(5),
                                    recipient_first_name = r.GetString(6),
                                    recipient_last_name = r.GetString(7),
                                    recipient_organisation_id = r.GetString(8),
                                    message_type = r.GetInt32(9),
                                    sent2ik = r.GetString(10),
                                    ik_msg_id = r.GetString(11),
                                    created = r.GetString(12),
                                    original_created = r.GetString(13),
                                    medical_facility = r.GetString(14),
                                    medical_team = r.GetString(15),
                                    medical_activity = r.GetString(16),
                                    recipients = r.GetString(17),
                                    prescriber_code = r.GetString(18),
                                    message_flags = r.GetString(19)
                                };
                                messages.Add(m);
                            }
                        }
                    }
                }
            });

            return SqliteAdapter.ConvertFromSqliteMessages(messages);
        }

        /// <param name="oldDbFullPath">ex. fileRepository.RootDirectory + "\\PelnetoCezih.db</param>
        /// <param name="truncateDestionationFirst">Default=false kad se vrti svaki put. True za ciscenje prije kopiranja</param>
        public bool CopyUnsentMessagesFromOldDb(string oldDbFullPath, bool truncateDestionationFirst = false)
        {
            // Single quotes are doubled so that a path such as C:\a'b\x.db becomes the literal
            // 'C:\a''b\x.db'; a null path becomes ''.
            string sqlAttach = string.Format(CultureInfo.InvariantCulture, AttachDbSql,
                (oldDbFullPath ?? string.Empty).Replace("'", "''"));

            // The attach, the optional delete and the copy run on one connection; the delete and
            // the copy commit together. If the copy fails, the delete is not kept.
            using (SQLiteConnection con = GetOpenConnection(ConnectionString))
            {
                // 1.Attach
                ExecuteNonQuery(con, sqlAttach);

                //transakcija za atomic commit: delete i copy
                using (SQLiteTransaction transaction = con.BeginTransaction())
                {
                    // 2. Delete postojece
                    if (truncateDestionationFirst)
                    {
                        ExecuteNonQuery(con, EmptyMessagesSql);
                    }

                    // 3.Copy
                    ExecuteNonQuery(con, CopyRecordsSql);

                    transaction.Commit();
                    return true;
                }
            }
        }
    }
}
