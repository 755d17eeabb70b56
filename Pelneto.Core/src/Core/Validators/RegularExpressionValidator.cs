/*
 * Checks strings against a regular expression held in RegexRule and Expression, both of which
 * derived types may set themselves. IsValidExpression lets callers test a pattern before building
 * a validator from it.
 */
using System;
using System.Text.RegularExpressions;
using Pelneto.Extensions;

namespace Pelneto.Core.Validators
{
	public class RegularExpressionValidator : IValidator
	{
		public Regex RegexRule { get; protected set; }

		public string Expression { get; protected set; }

		public RegularExpressionValidator(string expression, RegexOptions options = RegexOptions.Compiled)
		{
			if (!string.IsNullOrWhiteSpace(expression))
			{
				Expression = expression;
				RegexRule = new Regex(expression, options);
			}
		}

		public bool IsValid(string value)
		{
			// Null, empty and whitespace-only input all count as valid, so the pattern is applied
			// only to values with content.
			if (String.IsNullOrWhiteSpace(value))
			{
				return true;
			}

			if (value.Length > 0)
			{
				return RegexRule.IsMatch(value);
			}

			return false;
		}

		/// <summary>
		/// Check the expression validity
		/// </summary>
		/// <param name="expression">Regex expression</param>
		/// <returns>True if the expression is valid, otherwise false</returns>
		public static bool IsValidExpression(string expression)
		{
			try
			{
				// Building the Regex is the whole check: an invalid pattern throws
				// ArgumentException. A null pattern also gives false, because
				// ArgumentNullException derives from ArgumentException.
				new Regex(expression, RegexOptions.IgnoreCase | RegexOptions.Singleline);
				return true;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}
	}
}
