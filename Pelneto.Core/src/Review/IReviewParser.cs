/*
 * Declares IReviewParser, a contract that currently has no members.
 */
namespace Pelneto.Review
{
  public interface IReviewParser
  {
  }
}
