/*
 * Accepts an eight-digit year-month-day string only if it names a real calendar day. In non-exact
 * mode only the last eight characters are checked.
 */
using System;

namespace Pelneto.Core.Validators
{
	public class ISODateValidator : IValidator
	{
		private readonly bool _exact;
		public ISODateValidator(bool exact = true)
		{
			_exact = exact;
		}
		public bool IsValid(string value)
		{
			if (String.IsNullOrWhiteSpace(value))
			{
				return false;
			}
			if (!_exact)
			{
				int vl = value.Length;
				if (vl < 8)
				{
					return false;
				}
				else
				{
					// For example, with exact off, "ID" followed by eight digits is judged on
					// those eight digits alone.
					value = value.Substring(vl - 8);
				}
			}
			if (value.Length != 8)
			{
				return false;
			}

			int d = 0, m = 0, y;

			if (Int32.TryParse(value.Substring(0, 4), out y) && Int32.TryParse(value.Substring(4, 2), out m) && Int32.TryParse(value.Substring(6, 2), out d))
			{
				try
				{
					// The constructor throws for impossible values such as month 13, and the catch
					// turns that into false.
					new DateTime(y, m, d);

					return true;
				}
				catch (ArgumentException) { }
			}

			return false;
		}
	}
}
