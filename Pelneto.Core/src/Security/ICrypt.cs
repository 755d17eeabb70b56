/*
 * Declares ICrypt, a contract that currently has no members.
 */
namespace Pelneto.Security
{
  public interface ICrypt
  {
  }
}
