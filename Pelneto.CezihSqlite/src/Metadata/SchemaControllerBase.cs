/*
 * Keeps a CalVer-sorted map of schema definitions, filled by a derived constructor, and builds
 * script lists from it. Install takes the newest version not above the target. Upgrade joins, in
 * ascending order, every version in the range above the start and up to the target.
 */
using System.Collections.Generic;
using System.Linq;

using Pelneto.Core;
using Pelneto.Log;

namespace CezihSqlite.Metadata
{
  public class SchemaControllerBase : ISchemaController
  {
    private SortedDictionary<CalVer, ISchemaVersionDef> _schemaDef;

    protected ILogger Logger { get; }
    protected SortedDictionary<CalVer, ISchemaVersionDef> GetSchemaDef() => _schemaDef;
    protected void SetSchemaDef(SortedDictionary<CalVer, ISchemaVersionDef> value) => _schemaDef = value;
    public SchemaControllerBase(ILogger logger)
    {
      Logger = logger;
    }
    /// <summary>
    /// First throws when no defined version is at or below forVersion.
    /// </summary>
    public IEnumerable<string> GetInstallScripts(CalVer forVersion)
      => GetSchemaDef().Where(o => o.Key <= forVersion).OrderByDescending(o => o.Key).First().Value.InstallSqlCommands;
    /// <summary>
    /// Worked example with only 24.12.01 defined: from 0.0.0 to 24.12.01 yields its
    /// UpgradeSqlCommands, while starting from 24.12.01 yields nothing.
    /// </summary>
    public IEnumerable<string> GetUpgradeScripts(CalVer fromVersion, CalVer toVersion)
      => GetSchemaDef().Where(o => (o.Key > fromVersion) && (o.Key <= toVersion)).OrderBy(o => o.Key).SelectMany(o => o.Value.UpgradeSqlCommands);
  }
}
