/*
 * Combines validators so that a value passes when any one of them accepts it. Checking stops at
 * the first acceptance, and an empty list rejects everything.
 */
using System.Collections.Generic;
using Pelneto.Extensions;

namespace Pelneto.Core.Validators
{
	public class MatchAnyValidator : IValidator
	{
		public MatchAnyValidator(IEnumerable<IValidator> validators)
		{
			_myValidators = validators;
		}
		public bool IsValid(string value)
		{
			foreach (IValidator validator in _myValidators)
			{
				if (validator.IsValid(value))
				{
					return true;
				}
			}
			return false;
		}

		private readonly IEnumerable<IValidator> _myValidators;
	}
}
