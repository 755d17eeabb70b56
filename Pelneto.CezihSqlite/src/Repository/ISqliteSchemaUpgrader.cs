/*
 * Declares setting up the schema of a named repository's SQLite file.
 */
namespace CezihSqlite.Repository
{
    public interface ISqliteSchemaUpgrader
    {
        bool Setup(string forRepository, string fileName, string connectionString);
    }
}
