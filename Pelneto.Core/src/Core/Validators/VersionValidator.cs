using System.Text.RegularExpressions;

namespace Pelneto.Core.Validators
{
   /// <summary>
   /// Validira format verzije 2.0.0.1
   /// </summary>
   public class VersionValidator : RegularExpressionValidator
   {
      private const string VersionRule = @"^([0-9]+\.){2,3}[0-9]+$";

      public VersionValidator() : base(VersionRule, RegexOptions.Compiled)
      {
      }
   }
}
