/*
 * Treats a string as true when, trimmed and upper-cased, it equals one of a fixed set of tokens,
 * so " yes " passes.
 */
using System.Collections.Generic;
using Pelneto.Extensions;

namespace Pelneto.Core.Validators
{
	public class ConsiderTrueValidator : IValidator
	{
		public bool IsValid(string value)
		{
			Preconditions.CheckNotNull(value, nameof(value));

			string v = value.Trim().ToUpperInvariant();

			return _considerTrue.Contains(v);
		}

		private readonly List<string> _considerTrue = new List<string>() { "1", "DA", "YES", "T", ".T.", "D", "Y" };
	}
}
