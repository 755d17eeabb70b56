/*
 * Builds the SQLite schema for the config store: one script, run for both install and upgrade,
 * creates the config and parameters tables only if they are missing.
 */
using CezihSqlite.Metadata;
using System.Collections.Generic;

namespace CezihSqlite.ConfigRepositorySchema
{
  internal class ConfigSchema_4_1_0: ISchemaVersionDef
  {

    public string Name { get; private set; } = nameof(ConfigSchema_4_1_0);

    public List<string> InstallSqlCommands { get; private set; } = new List<string>
    {
      CreateAll
    };
    public List<string> UpgradeSqlCommands { get; private set; } = new List<string>
    {
      CreateAll
    };

    /// <summary>
    /// card_id is the primary key, so each card has one config row; every config text is paired
    /// with a hash column, and all ten lack defaults, so each insert must supply them.
    /// </summary>
    public static string CreateAll = @"
CREATE TABLE IF NOT EXISTS config(
    card_id TEXT NOT NULL PRIMARY KEY,
    app_config TEXT NOT NULL,
    app_config_hash TEXT NOT NULL,
    entik_config TEXT NOT NULL,
    entik_config_hash TEXT NOT NULL,
    user TEXT NOT NULL,
    user_hash TEXT NOT NULL,
    medical_facility TEXT NOT NULL,
    medical_facility_hash TEXT NOT NULL,
    storno_config TEXT NOT NULL,
    storno_config_hash TEXT NOT NULL,
    created TEXT NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS parameters(
    id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    last_modified TEXT NOT NULL DEFAULT CURRENT_TIMESTAMP,
    param_name TEXT NOT NULL,
    param_value TEXT NOT NULL DEFAULT ''
);";

  }

}
