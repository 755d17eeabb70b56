/*
 * Static SQLite helpers. They build a connection string, open a connection, add typed parameters
 * to a command with chaining, and probe whether a file opens as an SQLite database.
 */
using System;
using System.Data;
using System.Data.SQLite;

using Pelneto.Extensions;

namespace CezihSqlite.Repository
{
  public static class SqliteExecutor
  {
    public static string CreateConnectionString(string fileName, string password = null, bool pooling = true)
    {
      // FailIfMissing makes Open throw for a nonexistent file instead of creating an empty one. A
      // new database file therefore has to be created separately before it is opened.
      SQLiteConnectionStringBuilder sqliteCSB = new()
      {
        FailIfMissing = true,
        DataSource = fileName,
        Version = 3,
        Pooling = pooling
      };
      // A null or blank password leaves the Password key out of the string.
      if (!string.IsNullOrWhiteSpace(password))
        sqliteCSB.Password = password;
      return sqliteCSB.ConnectionString;
    }
    public static SQLiteConnection GetOpenConnection(string connectionString)
    {
      SQLiteConnection sqliteConnection = new(connectionString);
      sqliteConnection.Open();
      return sqliteConnection;
    }
    /// <summary>
    /// Returns the same command so calls can be chained, as in cmd.AddStringParameter(a,
    /// x).AddStringParameter(b, y).
    /// </summary>
    public static SQLiteCommand AddStringParameter(this SQLiteCommand cmd, string parameterName, string value)
    {
      cmd.CheckNotNull(nameof(cmd));
      SQLiteParameter parameter = new(parameterName, DbType.String)
      {
        Value = value
      };
      cmd.Parameters.Add(parameter);
      return cmd;
    }
    public static SQLiteCommand AddIntegerParameter(this SQLiteCommand cmd, string parameterName, int value)
    {
      cmd.CheckNotNull(nameof(cmd));
      SQLiteParameter parameter = new(parameterName, DbType.Int32)
      {
        Value = value
      };
      cmd.Parameters.Add(parameter);
      return cmd;
    }
    /// <summary>
    /// Returns true only if the file opens with the given password and a query on sqlite_master
    /// succeeds. Any exception, including one for a missing file, gives false. Pooling is off for
    /// this probe, so closing does not leave the connection held in a pool.
    /// </summary>
    public static bool IsSqliteDb(string fileName, string password = null)
    {
      try
      {
        string connectionString = CreateConnectionString(fileName, password, false);
        SQLiteConnection connection = GetOpenConnection(connectionString);
        using (SQLiteCommand cmd = new SQLiteCommand("SELECT COUNT() FROM sqlite_master;", connection))
          cmd.ExecuteScalar();
        connection.Close();
        GC.Collect();
        return true;
      }
      catch (Exception)
      {
        GC.Collect();
        return false;
      }
    }
  }
}
