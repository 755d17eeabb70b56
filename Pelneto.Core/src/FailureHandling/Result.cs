/*
 * Outcome of an operation, either a success or a failure carrying an error message, created
 * through the static Ok and Fail factories; Combine reduces several outcomes to one.
 */
using Pelneto.Extensions;
using Pelneto.Exceptions;

namespace Pelneto.FailureHandling
{
	public class Result
	{
		public bool Success { get; private set; }
		public string Error { get; private set; }

		public bool Failure => !Success;

		protected Result(bool success, string error)
		{
			// Together the two contracts require a non-empty message on failure and no message on
			// success.
			CodeContracts.Require(success || !string.IsNullOrEmpty(error));
			CodeContracts.Require(!success || string.IsNullOrEmpty(error));

			Success = success;
			Error = error;
		}

		public static Result Fail(string message)
		{
			return new Result(false, message);
		}

		public static Result<T> Fail<T>(string message)
		{
			return new Result<T>(default(T), false, message);
		}

		public static Result Ok()
		{
			return new Result(true, string.Empty);
		}

		public static Result<T> Ok<T>(T value)
		{
			return new Result<T>(value, true, string.Empty);
		}

		public static Result Combine(params Result[] results)
		{
			foreach (Result result in results)
			{
				// The first failure in array order is returned as is, and later failures are never
				// reported; an empty array yields Ok.
				if (result.Failure)
				{
					return result;
				}
			}

			return Result.Ok();
		}
	}
}
