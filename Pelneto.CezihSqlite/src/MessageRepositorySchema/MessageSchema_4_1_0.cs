/*
 * Builds the SQLite schema for the message store: install and upgrade share one script that
 * creates the messages and parameters tables only when absent. The parameters definition matches
 * the one in the answer and config schemas.
 */
using CezihSqlite.Metadata;
using System.Collections.Generic;

namespace CezihSqlite.MessageRepositorySchema
{
  internal class MessageSchema_4_1_0: ISchemaVersionDef
  {

    public string Name { get; private set; } = nameof(MessageSchema_4_1_0);

    /// <summary>
    /// Each list holds the string value that CreateAll has when the instance is built, so
    /// reassigning CreateAll later affects only instances created afterwards.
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
    /// server_msg_id is the primary key, so a repeated server id fails to insert; ik_msg_id
    /// defaults to an empty string, and created defaults to the current UTC time as text.
    /// param_name is not unique, so one name can appear in several parameters rows.
    /// </summary>
    public static string CreateAll = @"
CREATE TABLE IF NOT EXISTS messages(
    msg_xml TEXT NOT NULL,
    overseer_type TEXT NOT NULL DEFAULT '',
    overseer_id TEXT NOT NULL DEFAULT '',
    recipient_id TEXT NOT NULL DEFAULT '',
    recipient_first_name TEXT NOT NULL DEFAULT '',
    recipient_last_name TEXT NOT NULL DEFAULT '',
    recipient_organisation_id TEXT NOT NULL DEFAULT '',
    message_type INTEGER NOT NULL,
    message_flags TEXT NOT NULL DEFAULT '',
    sent2ik TEXT NOT NULL DEFAULT '',
    ik_msg_id TEXT NOT NULL DEFAULT '',
    server_msg_id TEXT NOT NULL PRIMARY KEY,
    server_created TEXT NOT NULL,
    original_created TEXT NOT NULL,
    created TEXT NOT NULL DEFAULT CURRENT_TIMESTAMP,
    medical_facility TEXT NOT NULL,
    medical_team TEXT NOT NULL,
    medical_activity TEXT NOT NULL,
    recipients TEXT NOT NULL DEFAULT '',
    prescriber_code TEXT NOT NULL DEFAULT '',
    sent2apli_cezih TEXT NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS parameters(
    id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    last_modified TEXT NOT NULL DEFAULT CURRENT_TIMESTAMP,
    param_name TEXT NOT NULL,
    param_value TEXT NOT NULL DEFAULT ''
);
";

  }

}
