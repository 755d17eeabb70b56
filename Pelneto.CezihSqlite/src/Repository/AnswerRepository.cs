/*
 * Stores answers in the SQLite answers table and reads them back, either all unsent answers or the
 * answers for one server message id. An answer counts as unsent while its sent2apli_cezih column
 * is the empty string, and SentAnswer moves it out of that state by stamping the current time.
 * Writes go through the base class's ExecuteTransactionNonQuery, and reads run inside
 * SqliteReadPolicy.Execute. Every row is mapped through SqliteAdapter in both directions.
 * CopyUnsentAnswersFromOldDb attaches another database file and copies its still-unsent rows into
 * this one.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using Pelneto.Log;
using CezihContracts.EntIk;
using Polly;
using Polly.Registry;

namespace CezihSqlite.Repository {
    public class AnswerRepository : RepositoryBase, IAnswerRepository {
        /// <summary>
        /// Fourteen colon-prefixed named parameters are bound in Add. sent2apli_cezih and created
        /// are not listed, so a new row gets whatever the table defines for them.
        /// </summary>
        private const string InsertAnswerSql =
            @"INSERT INTO answers(ik_msg_id,ik_answer_id,answer_xml,answer_data,ack_code,type_code,reason_code,text_reason,author,answer_type,server_msg_id,answer_flags,response_time,recipient)
            VALUES(:ik_msg_id,:ik_answer_id,:answer_xml,:answer_data,:ack_code,:type_code,:reason_code,:text_reason,:author,:answer_type,:server_msg_id,:answer_flags,:response_time,:recipient);";

        /// <summary>
        /// The column order is load-bearing: both readers fetch by index 0 to 13 in exactly this
        /// order, so reordering here means reordering the object initializers too.
        /// </summary>
        private const string GetAnswersSql =
            @"SELECT answer_type,answer_xml,answer_data,ik_msg_id,ik_answer_id,ack_code,type_code,reason_code,text_reason,author,server_msg_id,answer_flags,response_time,recipient
            FROM answers
            WHERE server_msg_id=:server_msg_id;";

        /// <summary>
        /// Equality with '' does not match NULL in SQL, so only rows holding a literal empty string
        /// come back as unsent.
        /// </summary>
        private const string GetUnsentAnswersSql =
            @"SELECT answer_type,answer_xml,answer_data,ik_msg_id,ik_answer_id,ack_code,type_code,reason_code,text_reason,author,server_msg_id,answer_flags,response_time,recipient
            FROM answers
            WHERE sent2apli_cezih='';";

        /// <summary>
        /// Matches on ik_answer_id alone. If several rows share that id, all are stamped, and
        /// SentAnswer then reports false because more than one row changed.
        /// </summary>
        private const string SentAnswerSql =
            @"UPDATE answers SET sent2apli_cezih=CURRENT_TIMESTAMP WHERE ik_answer_id=:ik_answer_id;";

        /// <summary>
        /// The attached file gets the schema alias old, which is what lets CopyRecordsSql name
        /// old.answers next to main.answers.
        /// </summary>
        private const string AttachDbSql = "ATTACH '{0}' AS old";

        /// <summary>
        /// The main. prefix keeps the delete on this repository's own database and off the attached
        /// one.
        /// </summary>
        private const string EmptyAnswersSql = "DELETE FROM main.answers;";

        /// <summary>
        /// Copies only unsent rows and keeps their original created value, inserting them oldest
        /// first. sent2apli_cezih is not copied, so copied rows take the destination table's value
        /// for it.
        /// </summary>
        private const string CopyRecordsSql =
            @"INSERT INTO main.answers(ik_msg_id,ik_answer_id,answer_xml,answer_data,ack_code,type_code,reason_code,text_reason,author,answer_type,answer_flags,server_msg_id,created,response_time,recipient)
SELECT ik_msg_id,ik_answer_id,answer_xml,answer_data,ack_code,type_code,reason_code,text_reason,author,answer_type,answer_flags,server_msg_id,created,response_time,recipient
FROM old.answers
WHERE sent2apli_cezih=''
ORDER BY created;";

        private readonly ISqliteSchemaUpgrader MySchemaUpgrader;

        public AnswerRepository(ISqliteSchemaUpgrader schemaUpgrader, ILogger log, string fileName,
            string password = "", IReadOnlyPolicyRegistry<string> registry = null) : base("AnswerRepository", fileName,
            log, password, registry) {
            MySchemaUpgrader = schemaUpgrader;
            // Schema setup runs in the constructor, against the file and connection string
            // prepared by the base constructor, before any method can touch the table.
            MySchemaUpgrader.Setup("AnswerRepository", FileName, ConnectionString);
        }

        public bool Add(IAnswerTransferData answer) {
            var answerInSqlite = SqliteAdapter.ConvertToSqliteAnswer(answer);
            using (var connection = GetOpenConnection(ConnectionString)) {
                using (var cmd = new SQLiteCommand(InsertAnswerSql, connection)) {
                    cmd.AddStringParameter("ik_msg_id", answerInSqlite.ik_msg_id)
                        .AddStringParameter("ik_answer_id", answerInSqlite.ik_answer_id)
                        .AddStringParameter("answer_xml", answerInSqlite.answer_xml)
                        .AddStringParameter("answer_data", answerInSqlite.answer_data)
                        .AddStringParameter("ack_code", answerInSqlite.ack_code)
                        .AddStringParameter("type_code", answerInSqlite.type_code)
                        .AddStringParameter("reason_code", answerInSqlite.reason_code)
                        .AddStringParameter("text_reason", answerInSqlite.text_reason)
                        .AddStringParameter("author", answerInSqlite.author)
                        .AddIntegerParameter("answer_type", answerInSqlite.answer_type)
                        .AddStringParameter("server_msg_id", answerInSqlite.server_msg_id)
                        .AddStringParameter("answer_flags", answerInSqlite.answer_flags)
                        .AddStringParameter("response_time", answerInSqlite.response_time)
                        .AddStringParameter("recipient", answerInSqlite.recipient)
                        ;
                    // True only when exactly one row was inserted, so any other affected count
                    // comes back as false.
                    var result = ExecuteTransactionNonQuery(cmd);
                    return (1 == result);
                }
            }
        }

        /// <summary>
        /// The list is built inside the policy delegate, and the delegate's return value becomes
        /// this method's result.
        /// </summary>
        public List<IAnswerTransferData> FindUnsentAnswers() {
            var unsentAnwers = new List<IAnswerTransferData>();
            return SqliteReadPolicy.Execute(
                () => {
                    using (var connection = GetOpenConnection(ConnectionString)) {
                        using (var cmd = new SQLiteCommand(GetUnsentAnswersSql, connection)) {
                            Logger.LogDebug($"FindUnsentAnswers {connection.DataSource}",
                                () => LogFormatter.FormatDbCommand(cmd));
                            using (var reader = cmd.ExecuteReader()) {
                                while (reader.Read()) {
                                    var aswer = new AnswerInSqlite {
                                        answer_type = reader.GetInt32(0),
                                        answer_xml = reader.GetString(1),
                                        answer_data = reader.GetString(2),
                                        ik_msg_id = reader.GetString(3),
                                        ik_answer_id = reader.GetString(4),
                                        ack_code = reader.GetString(5),
                                        type_code = reader.GetString(6),
                                        reason_code = reader.GetString(7),
                                        text_reason = reader.GetString(8),
                                        author = reader.GetString(9),
                                        server_msg_id = reader.GetString(10),
                                        answer_flags = reader.GetString(11),
                                        response_time = reader.GetString(12),
                                        recipient = reader.GetString(13),
                                    };
                                    unsentAnwers.Add(SqliteAdapter.ConvertFromSqliteAnswer(aswer));
                                }
                                return unsentAnwers;
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Because this is an iterator, nothing runs until the caller starts enumerating. At that
        /// point the whole query runs and its results are buffered into the list before the first
        /// answer is yielded.
        /// </summary>
        public IEnumerable<IAnswerTransferData> FindAnswersForServerMsgId(string serverMsgId) {
            var answers = new List<IAnswerTransferData>();
            SqliteReadPolicy.Execute(
                () => {
                    using (var connection = GetOpenConnection(ConnectionString)) {
                        using (var cmd = new SQLiteCommand(GetAnswersSql, connection)) {
                            cmd.AddStringParameter("server_msg_id", serverMsgId);
                            Logger.LogDebug($"FindAnswersForServerMsgId {connection.DataSource}",
                                () => LogFormatter.FormatDbCommand(cmd));
                            using (var reader = cmd.ExecuteReader()) {
                                while (reader.Read()) {
                                    var aswer = new AnswerInSqlite {
                                        answer_type = reader.GetInt32(0),
                                        answer_xml = reader.GetString(1),
                                        answer_data = reader.GetString(2),
                                        ik_msg_id = reader.GetString(3),
                                        ik_answer_id = reader.GetString(4),
                                        ack_code = reader.GetString(5),
                                        type_code = reader.GetString(6),
                                        reason_code = reader.GetString(7),
                                        text_reason = reader.GetString(8),
                                        author = reader.GetString(9),
                                        server_msg_id = reader.GetString(10),
                                        answer_flags = reader.GetString(11),
                                        response_time = reader.GetString(12),
                                        recipient = reader.GetString(13),
                                    };
                                    answers.Add(SqliteAdapter.ConvertFromSqliteAnswer(aswer));
                                }
                                // This return only ends the delegate, so Execute here uses the
                                // overload that yields no value and the results reach the caller
                                // through the captured list.
                                return;
                            }
                        }
                    }
                });
            foreach (var answer in answers) {
                yield return answer;
            }
        }

        /// <summary>
        /// Returns false for an unknown id, since zero rows change, as well as for any count other
        /// than one.
        /// </summary>
        public bool SentAnswer(string ikAnswerId) {
            using (var connection = GetOpenConnection(ConnectionString)) {
                using (var cmd = new SQLiteCommand(SentAnswerSql, connection)) {
                    cmd.AddStringParameter("ik_answer_id", ikAnswerId);
                    var result = ExecuteTransactionNonQuery(cmd);
                    return (1 == result);
                }
            }
        }

        public bool CopyUnsentAnswersFromOldDb(string oldDbFullPath, bool truncateDestionationFirst = false) {
            // Each single quote in the path is doubled so the path stays one valid SQL string
            // literal inside ATTACH, for example O'Neil becomes O''Neil.
            var sql = string.Format(CultureInfo.InvariantCulture, AttachDbSql, oldDbFullPath?.Replace("'", "''"));
            using (var connection = GetOpenConnection(ConnectionString)) {
                // The attach, the optional delete and the copy share one connection and one
                // transaction. Disposing the transaction without reaching Commit rolls back, so
                // the delete cannot be kept without the copy.
                using (var trans = connection.BeginTransaction()) {
                    ExecuteNonQuery(connection, sql);
                    if (truncateDestionationFirst)
                        ExecuteNonQuery(connection, EmptyAnswersSql);
                    ExecuteNonQuery(connection, CopyRecordsSql);
                    trans.Commit();
                }
            }
            // Success is reported unconditionally, so callers learn of failures only through
            // exceptions.
            return true;
        }
    }
}
