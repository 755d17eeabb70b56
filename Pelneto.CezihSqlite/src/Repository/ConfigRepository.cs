/*
 * Keeps one configuration row per user id. WriteConfig first loads the stored row through
 * GetConfigByUserId and inserts a new row if there is none. Otherwise it rewrites every section
 * when any of the five hashes differs, and it skips the write and returns true when none differ.
 * Only the hashes are compared, so changed content that carries an unchanged hash is never
 * written. Reads run inside SqliteReadPolicy, while inserts and updates go through
 * ExecuteTransactionNonQuery.
 */
using System.Data.SQLite;
using Pelneto.Log;
using Polly;
using Polly.Registry;

namespace CezihSqlite.Repository {
    public class ConfigRepository : RepositoryBase, IConfigRepository {
        private const string InsertConfigSql =
            @"INSERT INTO config(user_id,app_config,app_config_hash,entik_config,entik_config_hash,
                user,user_hash,medical_facility,medical_facility_hash,storno_config,storno_config_hash)
            VALUES(:user_id,:app_config,:app_config_hash,:entik_config,:entik_config_hash,
                :user,:user_hash,:medical_facility,:medical_facility_hash,:storno_config,:storno_config_hash);";

        /// <summary>
        /// Keyed by user_id and rewrites all ten section and hash columns at once, even when only
        /// one hash differs.
        /// </summary>
        private const string UpdateConfigSql =
            @"UPDATE config SET app_config=:app_config,app_config_hash=:app_config_hash,storno_config=:storno_config,storno_config_hash=:storno_config_hash,
                entik_config=:entik_config,entik_config_hash=:entik_config_hash,
                user=:user,user_hash=:user_hash,medical_facility=:medical_facility,medical_facility_hash=:medical_facility_hash
            WHERE user_id=:user_id";

        /// <summary>
        /// The column order must match the reader indexes 0 to 10 in GetConfigByUserId.
        /// </summary>
        private const string GetConfigSql =
            @"SELECT user_id, app_config,app_config_hash,entik_config,entik_config_hash,
                user,user_hash,medical_facility,medical_facility_hash,storno_config,storno_config_hash
            FROM config
            WHERE user_id=:user_id;";

        private readonly ISqliteSchemaUpgrader _schemaUpgrader;

        public ConfigRepository(ISqliteSchemaUpgrader schemaUpgrader, ILogger log, string fileName, string password = "", IReadOnlyPolicyRegistry<string> registry = null) : base("MessageRepository", fileName, log, password, registry) {
            _schemaUpgrader = schemaUpgrader;
            // The upgrader is set up with this repository's name, file and connection string
            // before any query runs.
            _schemaUpgrader.Setup("ConfigRepository", FileName, ConnectionString);
        }

        /// <summary>
        /// Returns true when exactly one row is inserted or updated, or when nothing has changed,
        /// and false when an insert or update affects any other number of rows.
        /// </summary>
        public bool WriteConfig(ConfigEnvelope config) {
            var sqliteConfig = SqliteAdapter.ConvertToSqliteConfig(config);
            // This lookup opens its own connection and finishes before the insert or update opens
            // another one.
            var existingSqliteConfig = GetConfigByUserId(config.UserId);
            if (existingSqliteConfig == null) {
                using (var connection = GetOpenConnection(ConnectionString)) {
                    using (var cmd = new SQLiteCommand(InsertConfigSql, connection)) {
                        cmd.AddStringParameter("user_id", sqliteConfig.user_id)
                            .AddStringParameter("app_config", sqliteConfig.app_config)
                            .AddStringParameter("app_config_hash", sqliteConfig.app_config_hash)
                            .AddStringParameter("entik_config", sqliteConfig.entik_config)
                            .AddStringParameter("entik_config_hash", sqliteConfig.entik_config_hash)
                            .AddStringParameter("user", sqliteConfig.user)
                            .AddStringParameter("user_hash", sqliteConfig.user_hash)
                            .AddStringParameter("medical_facility", sqliteConfig.medical_facility)
                            .AddStringParameter("medical_facility_hash", sqliteConfig.medical_facility_hash)
                            .AddStringParameter("storno_config", sqliteConfig.storno_config)
                            .AddStringParameter("storno_config_hash", sqliteConfig.storno_config_hash);
                        var result = ExecuteTransactionNonQuery(cmd);
                        return (1 == result);
                    }
                }
            }
            // Uses ordinal, case-sensitive string comparison. For example, if only
            // StornoConfigHash differs, the full update still runs with all ten values from the
            // new envelope. UserId is not compared because it is the lookup key.
            if (existingSqliteConfig.AppConfigHash != config.AppConfigHash
                || existingSqliteConfig.UserHash != config.UserHash
                || existingSqliteConfig.MedicalFacilityHash != config.MedicalFacilityHash
                || existingSqliteConfig.EntIkConfigHash != config.EntIkConfigHash
                || existingSqliteConfig.StornoConfigHash != config.StornoConfigHash) {
                using (var connection = GetOpenConnection(ConnectionString)) {
                    using (var cmd = new SQLiteCommand(UpdateConfigSql, connection)) {
                        cmd.AddStringParameter("user_id", sqliteConfig.user_id)
                            .AddStringParameter("app_config", sqliteConfig.app_config)
                            .AddStringParameter("app_config_hash", sqliteConfig.app_config_hash)
                            .AddStringParameter("entik_config", sqliteConfig.entik_config)
                            .AddStringParameter("entik_config_hash", sqliteConfig.entik_config_hash)
                            .AddStringParameter("user", sqliteConfig.user)
                            .AddStringParameter("user_hash", sqliteConfig.user_hash)
                            .AddStringParameter("medical_facility", sqliteConfig.medical_facility)
                            .AddStringParameter("medical_facility_hash", sqliteConfig.medical_facility_hash)
                            .AddStringParameter("storno_config", sqliteConfig.storno_config)
                            .AddStringParameter("storno_config_hash", sqliteConfig.storno_config_hash);
                        var result = ExecuteTransactionNonQuery(cmd);
                        return (1 == result);
                    }
                }
            }
            // Every hash matched, so the stored row is left untouched and the call still counts as
            // a success.
            return true;
        }

        /// <summary>
        /// Returns null when no row matches. If several rows match, only the first one read is
        /// used.
        /// </summary>
        public ConfigEnvelope GetConfigByUserId(string userId) {
            ConfigInSqlite config = null;
            SqliteReadPolicy.Execute(
                () => {
                    using (var connection = GetOpenConnection(ConnectionString)) {
                        using (var cmd = new SQLiteCommand(GetConfigSql, connection)) {
                            cmd.AddStringParameter("user_id", userId);
                            using (var reader = cmd.ExecuteReader()) {
                                if (reader.Read()) {
                                    config = new ConfigInSqlite {
                                        user_id = reader.GetString(0),
                                        app_config = reader.GetString(1),
                                        app_config_hash = reader.GetString(2),
                                        entik_config = reader.GetString(3),
                                        entik_config_hash = reader.GetString(4),
                                        user = reader.GetString(5),
                                        user_hash = reader.GetString(6),
                                        medical_facility = reader.GetString(7),
                                        medical_facility_hash = reader.GetString(8),
                                        storno_config = reader.GetString(9),
                                        storno_config_hash = reader.GetString(10)
                                    };
                                    SqliteAdapter.ConvertFromSqliteConfig(config);
                                }
                            }
                        }
                    }
                });
            // config is still null only when the reader returned no row.
            if (config == null) {
                return null;
            }
            return SqliteAdapter.ConvertFromSqliteConfig(config);
        }
    }
}
