/*
 * Builds the SQLite schema for the answer store: install and upgrade both run the same script,
 * which creates an answers table and a parameters table. Each CREATE TABLE uses IF NOT EXISTS, so
 * a rerun leaves existing tables unchanged and adds no new columns to them.
 */
using CezihSqlite.Metadata;
using System.Collections.Generic;

namespace CezihSqlite.AnswerRepositorySchema
{
  internal class AnswerSchema_4_1_0: ISchemaVersionDef
  {

    public string Name { get; private set; } = nameof(AnswerSchema_4_1_0);

    /// <summary>
    /// CreateAll is static, so it is already set when these instance initializers read it, even
    /// though it is declared below.
    /// </summary>
    public List<string> InstallSqlCommands { get; private set; } = new List<string>
    {
      CreateAll
    };
    public List<string> UpgradeSqlCommands { get; private set; } = new List<string>
    {
      CreateAll
    };

    /// <summary>
    /// ik_answer_id is the primary key, so a duplicate answer id is rejected; answer_xml,
    /// answer_data, answer_type, ik_msg_id and server_msg_id have no default and must be supplied.
    /// </summary>
    public static string CreateAll = @"
CREATE TABLE IF NOT EXISTS answers(
    ik_msg_id TEXT NOT NULL,
    ik_answer_id TEXT NOT NULL PRIMARY KEY,
    answer_xml TEXT NOT NULL,
    answer_data TEXT not null,
    ack_code TEXT NOT NULL DEFAULT '',
    type_code TEXT NOT NULL DEFAULT '',
    reason_code TEXT NOT NULL DEFAULT '',
    text_reason TEXT NOT NULL DEFAULT '',
    author TEXT NOT NULL DEFAULT '',
    answer_type INTEGER NOT NULL,
    answer_flags TEXT NOT NULL DEFAULT '',
    server_msg_id TEXT NOT NULL,
    created TEXT NOT NULL DEFAULT CURRENT_TIMESTAMP,
    response_time TEXT NOT NULL DEFAULT '',
    recipient TEXT NOT NULL DEFAULT '',
    sent2apli_cezih TEXT NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS parameters(
    id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    last_modified TEXT NOT NULL DEFAULT CURRENT_TIMESTAMP,
    param_name TEXT NOT NULL,
    param_value TEXT NOT NULL DEFAULT ''
);";

  }

}
