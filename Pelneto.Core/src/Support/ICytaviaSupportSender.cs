/*
 * Declares ICytaviaSupportSender, an interface that has no members.
 */
namespace Pelneto.Support
{
  public interface ICytaviaSupportSender
  {
  }
}
