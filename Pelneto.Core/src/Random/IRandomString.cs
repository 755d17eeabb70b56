/*
 * Declares IRandomString, a contract that currently has no members.
 */
namespace Pelneto.Random
{
  public interface IRandomString
  {
  }
}
