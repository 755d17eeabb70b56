/*
 * Declares the message store schema. The controller registers CalVer 24.12.01, whose definition
 * runs CreateAll on both install and upgrade. CreateAll creates the messages and parameters tables
 * only where they do not yet exist. SchemaControllerBase chooses these commands when
 * SqliteSchemaUpgrader sets up a message repository file.
 */
using System.Collections.Generic;

using Pelneto.Core;
using Pelneto.Log;

using CezihSqlite.Metadata;

namespace CezihSqlite.MessageRepositorySchema
{
  public class MessageSchemaController : SchemaControllerBase
  {
    public MessageSchemaController(ILogger logger)
      : base(logger)
    {
      // Maps schema version to definition. The base class keeps the map sorted by CalVer and reads
      // it for every install or upgrade request.
      SetSchemaDef(new()
      {
        // Inicijalna verzija
        { new CalVer("24.12.01"), new MessageSchema_24_12_01() },
      });
    }
  }
  internal class MessageSchema_24_12_01 : ISchemaVersionDef
  {
    public string Name { get; private set; } = "MessageSchema_24_12_01";
    public List<string> InstallSqlCommands { get; private set; }
      = new List<string> { CreateAll };
    public List<string> UpgradeSqlCommands { get; private set; }
      = new List<string> { CreateAll };
    #region create tables
    /// <summary>
    /// server_msg_id is the primary key, so each server message is stored at most once, and
    /// ik_msg_id defaults to an empty string. Columns without a default must be given on every
    /// insert: msg_xml, message_type, server_msg_id, server_created, original_created and the three
    /// medical_* fields. The parameters table holds schema_version for the upgrader.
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
    #endregion
  }
}
