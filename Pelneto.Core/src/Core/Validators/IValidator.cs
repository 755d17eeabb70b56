/*
 * Declares a check that tells whether a string value is valid.
 */
namespace Pelneto.Core.Validators
{
  public interface IValidator
  {
    bool IsValid(string value);
  }
}
