/*
 * Brings one repository's SQLite file to the schema of the running program version and records
 * that version in the file's parameters table. Setup is the single entry point. It creates a
 * missing file and installs into it, returns early when the stored version already equals the
 * program version, installs into an empty file, and otherwise upgrades from the stored version.
 * Scripts come from the Message, Answer or Config schema controller, chosen by the repository's
 * class name. Each helper opens its own connection from the given connection string, so the steps
 * share neither a connection nor a transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Log;

using CezihSqlite.MessageRepositorySchema;
using CezihSqlite.AnswerRepositorySchema;
using CezihSqlite.ConfigRepositorySchema;
using CezihSqlite.Metadata;

using Polly.Registry;

namespace CezihSqlite.Repository
{
  public class SqliteSchemaUpgrader : RepositoryBase, ISqliteSchemaUpgrader
  {
    private const string IsTableExistsSql = "SELECT COUNT() AS count FROM sqlite_master WHERE name=:name;";
    private const string IsEmptyDbSql = "SELECT COUNT() FROM sqlite_master;";

    /// <summary>
    /// Name of the parameter row that holds the installed schema version.
    /// </summary>
    private const string SchemaVersion = "schema_version";
    /// <summary>
    /// param_name has no unique constraint. SaveParameter therefore reads first and then picks
    /// UPDATE or INSERT.
    /// </summary>
    private const string GetParameterByNameSql = "SELECT param_value FROM parameters WHERE param_name=:param_name;";
    private const string UpdateParameterSql = "UPDATE parameters SET last_modified=CURRENT_TIMESTAMP,param_value=:param_value WHERE param_name=:param_name;";
    private const string InsertParameterSql = "INSERT INTO parameters(param_name,param_value,last_modified) VALUES(:param_name,:param_value,CURRENT_TIMESTAMP);";

    /// <summary>
    /// Program version string. It is parsed as a CalVer for each install or upgrade and written as
    /// the schema version after a successful Setup.
    /// </summary>
    private readonly string _programVersion;

    // Koja verzija baze pripada kojoj verziji programa
    protected SortedDictionary<CalVer, ISchemaVersionDef> SchemaDef { get; set; }

    /// <summary>
    /// No file name or password is passed to the base; every operation works from the connection
    /// string handed to Setup.
    /// </summary>
    public SqliteSchemaUpgrader(ILogger log, string programVersion, IReadOnlyPolicyRegistry<string> registry = null)
      : base(nameof(SqliteSchemaUpgrader), null, log, null, registry)
    {
      _programVersion = programVersion;
    }
    /// <summary>
    /// Returns true when the file ends at the program version. forRepository must be
    /// nameof(MessageRepository), nameof(AnswerRepository) or nameof(ConfigRepository). Worked
    /// example with program 24.12.01: an existing file that has tables but no parameters table
    /// gives a blank dbVersion and a non-empty file. That leads to an upgrade from 0.0.0, which
    /// runs CreateAll and creates parameters; schema_version is then inserted.
    /// </summary>
    public bool Setup(string forRepository, string fileName, string connectionString)
    {
      bool result = false;
      // Ako je novostvorena baza podataka potrebno je u nju preko tableschema instalirati potrebne tablice.
      if (CreateDb(fileName))
      {
        result = Install(forRepository, connectionString);
      }
      else
      {
        string dbVersion = string.Empty;
        // Prije schema verzije 24.12.01 nije postojala "parameters" tablica u koju pohranjujemo verziju pa u tom slučaju ne postoji "parameters" tablica.
        if (IsTableExists("parameters", connectionString))
        {
          dbVersion = GetSchemaVersion(connectionString);
          // When the stored text matches, there is nothing to do, and the version is not rewritten
          // on this path.
          if (!string.IsNullOrWhiteSpace(dbVersion) && _programVersion == dbVersion)
            return true;
        }
        // Samo se radi o torbi za slučaj da ne pohranimo schema verziju
        if (string.IsNullOrWhiteSpace(dbVersion) && IsEmptyDb(connectionString))
          result = Install(forRepository, connectionString);
        else
          result = Upgrade(forRepository, connectionString, dbVersion);
      }
      // The version is stored only after install or upgrade succeeds. A failed run leaves the old
      // value, and the next Setup tries again.
      if (result) SetSchemaVersion(_programVersion, connectionString);
      return result;
    }
    private bool Upgrade(string forRepository, string connectionString, string dbVersion)
    {
      // A missing version is treated as the oldest, so every defined upgrade step up to the
      // program version runs.
      if (string.IsNullOrWhiteSpace(dbVersion))
        dbVersion = "0.0.0";
      try
      {
        CalVer dbCalVer = new CalVer(dbVersion);
        CalVer programCalVer = new CalVer(_programVersion);

        // A file whose version is newer than the program is left untouched and reported as a
        // failure.
        if (dbCalVer.CompareTo(programCalVer) > 0)
        {
          Logger.LogError($"Repozitorij= {forRepository}. Verzija programa= {_programVersion}. Verzija repozitorija= {dbVersion}. Ovo je stara verzija programa, odbijam rad !");
          return false;
        }
        // Sve Alter like naredbe sadrže se u GetUpgradeScripts funkciji.
        using (SQLiteConnection connection = GetOpenConnection(connectionString))
        {
          IEnumerable<string> ie = GetUpgradeScripts(forRepository, dbCalVer, programCalVer);
          // Steps run in ascending version order. The first script that throws is logged with its
          // SQL and ends the upgrade with false.
          foreach (string upgradeScript in ie)
          {
            try
            {
              ExecuteNonQuery(connection, upgradeScript);
            }
            catch (Exception ex)
            {
              Logger.LogException($"Ne mogu napraviti upgrade {forRepository} iz verzije {dbCalVer} u verziju {programCalVer}. Problem je:\n{upgradeScript}", ex);
              return false;
            }
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        // Any exception outside the script loop is logged under the repository name and yields
        // false.
        Logger.LogException(forRepository, ex);
      }
      return false;
    }
    // Ako je baza podataka prazna potrebno je u nju prvo "instalirati sve potrebne tablice."
    private bool Install(string forRepository, string connectionString)
    {
      try
      {
        CalVer programCalVer = new CalVer(_programVersion);
        using (SQLiteConnection connection = GetOpenConnection(connectionString))
        {
          // Takes the newest schema definition not above the program version. If none qualifies,
          // the lookup throws and the catch below returns false.
          IEnumerable<string> ie = GetInstallScripts(forRepository, programCalVer);
          foreach (string upgradeScript in ie)
          {
            // Sve CREATE TABLE naredbe sadrže se u GetInstallScritps funkciji.
            ExecuteNonQuery(connection, upgradeScript);
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        Logger.LogException(forRepository, ex);
      }
      return false;
    }
    // Ako fileName ne postoji potrebno je napraviti praznu bazu podataka.
    private bool CreateDb(string fileName)
    {
      // Any existing file counts as present. Only a missing path leads to CreateFile, which writes
      // an empty file that Setup then fills through Install.
      if (FileEx.Exists(fileName))
        return false;
      SQLiteConnection.CreateFile(fileName);
      Logger.LogStatus($"SqliteSchemaUpgrader Napravljen: {fileName}");
      return true;
    }
    // Čitamo verziju baze iz parameters tablice.
    private string GetSchemaVersion(string connectionString)
    {
      return GetParameterValue(SchemaVersion, connectionString);
    }
    // Upisujemo u paramters verziju upgradeane baze.
    private void SetSchemaVersion(string version, string connectionString)
    {
      SaveParameter(SchemaVersion, version, connectionString);
    }
    private string GetParameterValue(string paramName, string connectionString)
    {
      Logger.LogDebug(GetParameterByNameSql);
      using (SQLiteConnection connection = GetOpenConnection(connectionString))
      {
        using (SQLiteCommand cmd = new SQLiteCommand(GetParameterByNameSql, connection))
        {
          cmd.AddStringParameter("param_name", paramName);
          // Setup treats a null or blank result as no recorded version.
          return ExecuteScalar<string>(cmd);
        }
      }
    }
    private bool SaveParameter(string paramName, string paramValue, string connectionString)
    {
      // Blank values are refused and reported, and nothing is written.
      if (string.IsNullOrWhiteSpace(paramValue))
      {
        Logger.LogError($"SqliteSchemaUpgrader.WriteParameter: ne mogu upisati prazan string u parametar {paramName}");
        return false;
      }
      string existing = string.Empty;

      Logger.LogDebug(GetParameterByNameSql);
      using (SQLiteConnection connection = GetOpenConnection(connectionString))
      {
        using (SQLiteCommand cmd = new SQLiteCommand(GetParameterByNameSql, connection))
        {
          cmd.AddStringParameter("param_name", paramName);
          existing = ExecuteScalar<string>(cmd);
        }
        // A non-blank existing value selects UPDATE, otherwise INSERT. The read and the write use
        // the same connection.
        string sql = string.IsNullOrWhiteSpace(existing) ? InsertParameterSql : UpdateParameterSql;
        using (SQLiteCommand cmd = new SQLiteCommand(sql, connection))
        {
          cmd.AddStringParameter("param_name", paramName)
            .AddStringParameter("param_value", paramValue);
          // Success means exactly one row was inserted or updated.
          return 1 == ExecuteTransactionNonQuery(cmd);
        }
      }
    }
    private bool IsTableExists(string tableName, string connectionString)
    {
      using (SQLiteConnection connection = GetOpenConnection(connectionString))
      {
        using (SQLiteCommand cmd = new SQLiteCommand(IsTableExistsSql, connection))
        {
          cmd.AddStringParameter("name", tableName);
          long count = ExecuteScalar<long>(cmd);
          return 0 < count;
        }
      }
    }
    private bool IsEmptyDb(string connectionString)
    {
      using (SQLiteConnection connection = GetOpenConnection(connectionString))
      {
        using (SQLiteCommand cmd = new SQLiteCommand(IsEmptyDbSql, connection))
        {
          long count = ExecuteScalar<long>(cmd);
          // Zero entries in sqlite_master means the file has no tables, indexes, views or
          // triggers.
          return (count == 0);
        }
      }
    }
    private IEnumerable<string> GetUpgradeScripts(string forRepository, CalVer fromVersion, CalVer toVersion)
    {
      // A new controller is built for each call, keyed by the repository class name.
      ISchemaController controller = forRepository switch
      {
        nameof(MessageRepository) => new MessageSchemaController(Logger),
        nameof(AnswerRepository) => new AnswerSchemaController(Logger),
        nameof(ConfigRepository) => new ConfigSchemaController(Logger),
        _ => null,
      };
      return controller.GetUpgradeScripts(fromVersion, toVersion);
    }
    private IEnumerable<string> GetInstallScripts(string forRepository, CalVer forVersion)
    {
      ISchemaController controller = forRepository switch
      {
        nameof(MessageRepository) => new MessageSchemaController(Logger),
        nameof(AnswerRepository) => new AnswerSchemaController(Logger),
        nameof(ConfigRepository) => new ConfigSchemaController(Logger),
        _ => null,
      };
      return controller.GetInstallScripts(forVersion);
    }
  }
}
