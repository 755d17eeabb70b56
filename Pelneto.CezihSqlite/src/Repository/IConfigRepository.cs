namespace CezihSqlite.Repository
{
  // DbRepository for Config part of the Cezih protocol
  public interface IConfigRepository
  {
    /// <summary>
    /// Path of the database file holding the configuration.
    /// </summary>
    string FileName { get; }
    bool WriteConfig(ConfigEnvelope config);
    ConfigEnvelope GetConfigByUserId(string userId);
  }
}
