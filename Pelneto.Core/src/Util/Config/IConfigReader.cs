/*
 * Declares IConfigReader, an interface with no members to implement.
 */
namespace Pelneto.Util.Config
{
  public interface IConfigReader
  {
  }
}
