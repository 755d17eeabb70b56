/*
 * Base class for the SQLite repositories: it holds the file name, password and connection string,
 * plus three Polly policies that wrap opening connections, writes and reads. Each policy is taken
 * from the supplied registry by its key when present, otherwise from a DefaultPolicies registry
 * created at most once per constructor, so a registry can override some policies and leave the
 * rest at their defaults. Derived classes open a connection with GetOpenConnection, own and
 * dispose it, and run commands through the Execute helpers, which log the command at debug level
 * and apply the write or read policy.
 */
using Pelneto.Extensions;
using Pelneto.FileSystem;
using Pelneto.Log;
using Polly;
using Polly.Registry;
using System;
using System.Data.Common;
using System.Data.SQLite;

namespace CezihSqlite.Repository
{
    public class RepositoryBase
    {
        public string Name { get; }
        public string FileName { get; protected set; }
        protected string Password { get; }
        /// <summary>
        /// Null when the file name passed in is blank; derived classes built that way create their
        /// own connection strings.
        /// </summary>
        protected string ConnectionString { get; }
        protected ILogger Logger { get; }
         protected Policy SqliteWritePolicy { get; }
        protected Policy SqliteReadPolicy { get; }
        protected Policy SqliteOpenConnectionPolicy { get; }

        public RepositoryBase(
           string name,
           string fileName,
           ILogger logger,
           string password = "",
           IReadOnlyPolicyRegistry<string> registry = null)
        {
            Name = name;
            FileName = fileName;
            Logger = logger;
            Password = password;
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                ConnectionString = SqliteExecutor.CreateConnectionString(fileName, password);
            }

            DefaultPolicies df = null;

            if (registry != null)
            {
                // ili prvi put 
                if (!registry.TryGet("SqliteReadPolicy", out Policy read))
                {
                    df = new DefaultPolicies();
                    SqliteReadPolicy = df.Registry.Get<Policy>("SqliteReadPolicy");
                }
                else
                {
                    SqliteReadPolicy = read;
                }

                if (!registry.TryGet("SqliteWritePolicy", out Policy write))
                {
                    if (df == null)
                    {
                        df = new DefaultPolicies();
                    }

                    SqliteWritePolicy = df.Registry.Get<Policy>("SqliteWritePolicy");
                }
                else
                {
                    SqliteWritePolicy = write;
                }

                if (!registry.TryGet("SqliteOpenConnectionPolicy", out Policy connectionP))
                {
                    if (df == null)
                    {
                        df = new DefaultPolicies();
                    }

                    SqliteOpenConnectionPolicy = df.Registry.Get<Policy>("SqliteOpenConnectionPolicy");
                }
                else
                {
                    SqliteOpenConnectionPolicy = connectionP;
                }
            }
            else
            {
                df = new DefaultPolicies();
                SqliteReadPolicy = df.Registry.Get<Policy>("SqliteReadPolicy");
                SqliteWritePolicy = df.Registry.Get<Policy>("SqliteWritePolicy");
                SqliteOpenConnectionPolicy =
                    df.Registry.Get<Policy>("SqliteOpenConnectionPolicy");
            }
        }

        /// <summary>
        /// Creates an empty file only when none exists. Connections from CreateConnectionString
        /// below set FailIfMissing, so opening a missing file fails instead of creating it.
        /// </summary>
        protected void CreateDbIfNotExists()
        {
            if (!FileEx.Exists(FileName))
            {
                SQLiteConnection.CreateFile(FileName);
                Logger.LogInfo($"{Name} napravljen novi: {FileName}");
            }
            else
            {
                Logger.LogInfo($"{Name} koristim: {FileName}");
            }
        }

        /// <summary>
        /// The password is added only when not blank, so null, '' and whitespace all give a
        /// connection string without one; pooling is on unless turned off.
        /// </summary>
        protected static string CreateConnectionString(string fileName, string password = null, bool pooling = true)
        {
            SQLiteConnectionStringBuilder connectionStringBuilder = new SQLiteConnectionStringBuilder
            {
                FailIfMissing = true,
                DataSource = fileName,
                Version = 3,
                Pooling = pooling
            };

            if (!string.IsNullOrWhiteSpace(password))
            {
                connectionStringBuilder.Password = password;
            }

            return connectionStringBuilder.ConnectionString;
        }

        /// <summary>
        /// The whole create-and-open runs inside SqliteOpenConnectionPolicy, so each retry makes a
        /// fresh connection object; the caller receives an open connection and must dispose it.
        /// </summary>
        protected SQLiteConnection GetOpenConnection(string connectionString)
        {
            return SqliteOpenConnectionPolicy.Execute(() =>
            {
                SQLiteConnection conn = new SQLiteConnection(connectionString);
                conn.Open();
                return conn;
            });
        }

        /// <summary>
        /// Builds, logs and runs the command inside SqliteWritePolicy, so each retry uses a new
        /// command; the affected-row count is discarded, and the caller keeps ownership of the
        /// connection.
        /// </summary>
        protected void ExecuteNonQuery(SQLiteConnection connection, string sql)
        {
            Preconditions.CheckNotNull(connection, nameof(connection));
            string op = $"ExecuteNonQuery {connection.DataSource}";
            SqliteWritePolicy.Execute(() =>
            {
                using (SQLiteCommand cmnd = new SQLiteCommand(sql, connection))
                {
                    Logger.LogDebug(op, () => LogFormatter.FormatDbCommand(cmnd));
                    cmnd.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Opens a connection for this one statement only and disposes it afterwards.
        /// </summary>
        protected void ExecuteNonQuery(string connectionString, string sql)
        {
            using (SQLiteConnection con = GetOpenConnection(connectionString))
            {
                ExecuteNonQuery(con, sql);
            }
        }

        /// <summary>
        /// Runs an already prepared command under SqliteWritePolicy and returns its affected-row
        /// count. It starts no transaction itself, so any atomicity comes from a transaction the
        /// caller opened on the connection. The command is logged once before the policy runs, not
        /// on each retry, and a count still at -1 afterwards is logged as an error.
        /// </summary>
        protected int ExecuteTransactionNonQuery(SQLiteCommand cmd)
        {
            Preconditions.CheckNotNull(cmd, nameof(cmd));

            string op = $"ExecuteTransactionNonQuery {cmd.Connection.DataSource}";
            int rowsaffected = -1;
            Logger.LogDebug(op, () => LogFormatter.FormatDbCommand(cmd));

            SqliteWritePolicy.Execute(() =>
            {
                rowsaffected = cmd.ExecuteNonQuery();
            });

            if (rowsaffected == -1)
            {
                Logger.LogError($"{op} rowsaffected={rowsaffected}", () => LogFormatter.FormatDbCommand(cmd));
            }

            return rowsaffected;
        }

        /// <summary>
        /// The scalar is unboxed straight to T, so T must match the provider's type exactly:
        /// COUNT(*) comes back as long, and asking for int would throw InvalidCastException.
        /// </summary>
        protected T ExecuteScalar<T>(SQLiteCommand cmd)
        {
            Preconditions.CheckNotNull(cmd, nameof(cmd));

            string op = $"ExecuteScalar {cmd.Connection.DataSource}";
            T result = default;
            Logger.LogDebug(op, () => LogFormatter.FormatDbCommand(cmd));

            SqliteReadPolicy.Execute(() =>
            {
                result = (T)cmd.ExecuteScalar();
            });

            return result;
        }
    }
}
