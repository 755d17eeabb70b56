/*
 * Declares the configuration store schema. The controller registers CalVer 24.12.01, and that
 * definition's install and upgrade lists both run CreateAll. CreateAll creates the config and
 * parameters tables only if they are absent. SchemaControllerBase hands these commands to
 * SqliteSchemaUpgrader.
 */
using System.Collections.Generic;

using Pelneto.Core;
using Pelneto.Log;

using CezihSqlite.Metadata;

namespace CezihSqlite.ConfigRepositorySchema
{
  public class ConfigSchemaController : SchemaControllerBase
  {
    public ConfigSchemaController(ILogger logger)
      : base(logger)
    {
      SetSchemaDef(new()
      {
        // Inicijalna verzija
        { new CalVer("24.12.01"), new ConfigSchema_24_12_01() },
      });
    }
  }
  internal class ConfigSchema_24_12_01 : ISchemaVersionDef
  {
    public string Name { get; private set; } = "ConfigSchema_24_12_01";
    public List<string> InstallSqlCommands { get; private set; }
      = new List<string> { CreateAll };
    public List<string> UpgradeSqlCommands { get; private set; }
      = new List<string> { CreateAll };
    #region create tables
    /// <summary>
    /// There is one row per user_id, the primary key. Each configuration part sits next to its own
    /// hash column. None of the columns except created has a default, so every other value must be
    /// supplied on insert.
    /// </summary>
    public static string CreateAll = @"
CREATE TABLE IF NOT EXISTS config(
    user_id TEXT NOT NULL PRIMARY KEY,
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
    #endregion
  }
}
