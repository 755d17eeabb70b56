/*
 * Combines validators so that a value passes only when every one of them accepts it. Checking
 * stops at the first rejection, and an empty list accepts everything.
 */
using System.Collections.Generic;
using Pelneto.Extensions;

namespace Pelneto.Core.Validators
{
	public class MatchAllValidator : IValidator
	{
		public MatchAllValidator(IEnumerable<IValidator> validators)
		{
			_myValidators = validators;
		}
		public bool IsValid(string value)
		{
			foreach (IValidator validator in _myValidators)
			{
				if (!validator.IsValid(value))
				{
					return false;
				}
			}
			return true;
		}

		private readonly IEnumerable<IValidator> _myValidators;
	}
}
