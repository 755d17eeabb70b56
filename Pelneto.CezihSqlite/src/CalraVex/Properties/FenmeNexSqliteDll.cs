/*
 * Assembly identity constants for the SQLite storage library: title, internal name, description
 * and a fixed GUID.
 */
namespace CalraVex.Properties
{
  public static class FenmeNexSqliteDll
  {
    internal const string Title = "Pelneto.CezihSqlite.x86.net48";
    internal const string InternalName = "CezihSqlite";
    internal const string Description = "Local Storage for FenmeNex";
    internal const string Guid = "dd4278e9-5d94-4eba-a364-3f6edd1b487e";
  }
}
