/*
 * Turns a list of rule strings into validators and wraps them in a match-any or match-all
 * validator. A rule starting with "re " in any case becomes a regular expression built from the
 * rest of the string, and any other rule goes to FileNameValidator. Both get case-insensitive
 * compiled options, and a null list yields null rather than an empty validator.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Pelneto.Core.Validators
{
   /// <summary>
   /// Builder for validators
   /// </summary>
   public sealed class ValidatorFactory
   {
      private ValidatorFactory()
      {
      }

      private const string RegexPrefix = "re ";

      public static MatchAnyValidator CreateMatchAnyValidator(IEnumerable<string> validFiles)
      {
         if (validFiles == null)
         {
            return null;
         }
         return new MatchAnyValidator(GetValidators(validFiles));
      }

      public static MatchAllValidator CreateMatchAllValidator(IEnumerable<string> validFiles)
      {
         if (validFiles == null)
         {
            return null;
         }
         return new MatchAllValidator(GetValidators(validFiles));
      }

      private static List<IValidator> GetValidators(IEnumerable<string> validFiles)
      {
         // The prefix length is cut off, so "re ^.*\.dll$" becomes "^.*\.dll$"; a null entry in
         // the list throws at StartsWith.
         var rePrefix = RegexPrefix.Length;
         var validators = new List<IValidator>();
         var reOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
         foreach (var validRule in validFiles)
         {
            if (validRule.StartsWith(RegexPrefix, StringComparison.OrdinalIgnoreCase))
            {
               validators.Add(new RegularExpressionValidator(validRule.Substring(rePrefix), reOptions));
            }
            else
            {
               validators.Add(new FileNameValidator(validRule, reOptions));
            }
         }

         return validators;
      }
   }
}
