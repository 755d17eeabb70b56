/*
 * Encrypts a SQLite file by copying it and setting a password on the copy, or changes the password
 * of a file that is already encrypted. The base is built with no file name, so each method makes
 * its own connection string with pooling off and opens it through the inherited open-connection
 * policy. Both methods return false only when the source file is missing; other failures propagate
 * as exceptions.
 */
using Pelneto.FileSystem;
using Pelneto.Log;
using Polly.Registry;
using System.Data.SQLite;

namespace CezihSqlite.Repository
{
    public class SqliteEncrypter : RepositoryBase, ISqliteEncrypter
    {
        public SqliteEncrypter(ILogger log, IReadOnlyPolicyRegistry<string> registry = null)
            : base("SqliteEncrypter", null,  log, null, registry)
        {
        }

        // 04.2020 - poboljsan logiranje
        // 22.06.2020 - dodna provjera da oldFileName postoji
        public bool Encrypt(string oldFileName, string encryptedfileName, string password, string oldPassword = null, bool deleteNonEncrypted = true)
        {
            string op = "SqliteEncrypter.Encrypt";

            if (!FileEx.Exists(oldFileName))
            {
                Logger.LogDebug($"{op} ne postoji {oldFileName}. Ne radim enkripciju.");
                return false;
            }

            // The copy overwrites any existing target. The original stays until the copy has been
            // re-keyed, so a failure before the delete leaves both files.
            FileEx.Copy(oldFileName, encryptedfileName, true);

            // With pooling off, disposing the connection actually closes the file instead of
            // keeping it open in a pool.
            string connstrEncrypted = SqliteExecutor.CreateConnectionString(encryptedfileName, oldPassword, false);

            // na openconnection ce se prije pass dat u connection string
            using (SQLiteConnection con = GetOpenConnection(connstrEncrypted))
            {
                con.ChangePassword(password);
            }

            if (deleteNonEncrypted)
            {
                FileEx.Delete(oldFileName);
            }

            Logger.LogInfo($"{op} napravljena {encryptedfileName}.");

            return true;
        }

        /// <summary>
        /// Unlike Encrypt, this logs a missing file as an error and re-keys the file in place,
        /// without making a copy.
        /// </summary>
        public bool ChangePassword(string encryptedfileName, string password, string oldPassword)
        {
            string op = $"SqliteEncrypter.ChangePassword {encryptedfileName}";

            if (!FileEx.Exists(encryptedfileName))
            {
                Logger.LogError(op + $"  --- ne postoji {encryptedfileName}.");
                return false;
            }

            string connstrEncrypted = SqliteExecutor.CreateConnectionString(encryptedfileName, oldPassword, false);

            using (SQLiteConnection con = GetOpenConnection(connstrEncrypted))
            {
                con.ChangePassword(password);
            }

            Logger.LogInfo(op + " promijenjen password.");

            return true;
        }
    }
}
