using System;
using System.Text.RegularExpressions;
using Pelneto.Extensions;

namespace Pelneto.Core.Validators
{
	/// <summary>
	/// Validates LIKE expression
	/// </summary>
	public class FileNameValidator : RegularExpressionValidator
	{
		public FileNameValidator(string expression) : this(expression, RegexOptions.Compiled) {}
		public FileNameValidator(string expression, RegexOptions options)
				:base(string.Empty, RegexOptions.Compiled)
		{
			Preconditions.CheckNotNull(expression, nameof(expression));
			
			// All regex metacharacters are escaped first, then the escaped wildcards are turned into patterns.
			string s = Regex.Escape(expression);
			// The escaped dot stays literal while the escaped "?" becomes the wildcard ".";
			// "a?.txt" becomes ^a.\.txt$.
			s = s.Replace("\\?", ".");
			s = s.Replace("\\*", ".*");

			// Anchored at both ends so the whole name must match, not just a part of it.
			Expression = "^" + s + "$";

			// Uses the options argument; the base receives an empty expression and so builds no
			// regex.
			RegexRule = new Regex(Expression, options);
		}
	}
}
