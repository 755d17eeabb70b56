/*
 * Declares the answers store schema. The controller registers one schema version, keyed by CalVer
 * 24.12.01. Its definition carries the SQL that creates the answers and parameters tables.
 * SchemaControllerBase chooses from this registration when SqliteSchemaUpgrader asks for install
 * or upgrade scripts, and both lists run the same CreateAll text.
 */
using System.Collections.Generic;

using Pelneto.Core;
using Pelneto.Log;

using CezihSqlite.Metadata;

namespace CezihSqlite.AnswerRepositorySchema
{
  public class AnswerSchemaController : SchemaControllerBase
  {
    public AnswerSchemaController(ILogger logger)
      : base(logger)
    {
      // Each entry maps a CalVer to its definition. The base class keeps the entries sorted by key
      // and reads them on every script request.
      SetSchemaDef(new()
      {
        // Inicijalna verzija
        { new CalVer("24.12.01"), new AnswerSchema_24_12_01()},
      });
    }
  }
  internal class AnswerSchema_24_12_01 : ISchemaVersionDef
  {
    public string Name { get; private set; } = "AnswerSchema_24_12_01";
    /// <summary>
    /// Install and upgrade share CreateAll. Its IF NOT EXISTS clauses let it run against a file
    /// that already holds some of these tables without failing on them.
    /// </summary>
    public List<string> InstallSqlCommands { get; private set; }
      = new List<string> { CreateAll };
    public List<string> UpgradeSqlCommands { get; private set; }
      = new List<string> { CreateAll };
    #region tables
    /// <summary>
    /// ik_answer_id is the primary key, so a second row with the same answer id is rejected. When
    /// created is omitted, SQLite fills it with CURRENT_TIMESTAMP. The parameters table is where
    /// the schema upgrader keeps schema_version.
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
    #endregion
  }
}
