/*
 * Supplies SQL scripts to install a schema version or upgrade between two versions.
 */
using System.Collections.Generic;

using Pelneto.Core;

namespace CezihSqlite.Metadata
{
  public interface ISchemaController
  {
    IEnumerable<string> GetInstallScripts(CalVer forVersion);
    IEnumerable<string> GetUpgradeScripts(CalVer fromVersion, CalVer toVersion);
  }
}
