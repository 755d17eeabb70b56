/*
 * Declares IPgConnParams, a contract that currently has no members.
 */
namespace Pelneto.Postgres
{
  public interface IPgConnParams
  {
  }
}
