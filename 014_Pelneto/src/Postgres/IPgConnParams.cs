namespace Pelneto.Postgres
{
  public interface IPgConnParams
  {
    string Server { get; }
    string User { get; }
    string Password { get; }
    string Database { get; }
    string Schema { get; }
    string Port { get; }
    string DatabaseConnectionOptions { get; }
    string ApplicationName { get; }
  }
}
