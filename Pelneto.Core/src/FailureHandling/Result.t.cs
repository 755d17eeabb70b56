/*
 * Adds a value to Result: reading Value on a failure breaks the contract, and a success needs a
 * non-null value.
 */
using Pelneto.Extensions;
using Pelneto.Exceptions;

namespace Pelneto.FailureHandling
{
	public class Result<T> : Result
	{
		private T _value;

		public T Value
		{
			get
			{
				CodeContracts.Require(Success);

				return _value;
			}
			private set
			{
				_value = value;
			}
		}

		protected internal Result(T value, bool success, string error)
			: base(success, error)
		{
			CodeContracts.Require(value != null || !success);

			Value = value;
		}
	}
}
