/*
 * Describes one schema version: its name, install SQL and upgrade SQL.
 */
using System.Collections.Generic;

namespace CezihSqlite.Metadata
{
  public interface ISchemaVersionDef
  {
    string Name { get; }
    List<string> InstallSqlCommands { get; }
    List<string> UpgradeSqlCommands { get; }
  }
}
