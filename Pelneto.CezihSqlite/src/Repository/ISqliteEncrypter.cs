/*
 * Declares encrypting an SQLite database file into a new file with a password, and changing that
 * password.
 */
namespace CezihSqlite.Repository
{
    public interface ISqliteEncrypter
    {
        bool Encrypt(string oldFileName, string encryptedfileName, string password, string oldPassword = null, bool deleteNonEncrypted = true);
        bool ChangePassword(string encryptedfileName, string password, string oldPassword);
    }
}
