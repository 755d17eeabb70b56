/*
 * Chains Result steps: OnSuccess runs its delegate only after a success and otherwise passes the
 * failure through, OnFailure runs its action only on failure and returns its input, and OnBoth
 * always runs.
 */
using System;

namespace Pelneto.FailureHandling
{
	public static class ResultExtensions
	{
		public static Result OnSuccess(this Result result, Func<Result> func)
		{
			if (result.Failure)
			{
				return result;
			}

			return func();
		}

		public static Result OnSuccess(this Result result, Action action)
		{
			if (result.Failure)
			{
				return result;
			}

			// Action overloads return a fresh Ok once the action completes; an exception thrown by
			// the action propagates to the caller.
			action();

			return Result.Ok();
		}

		public static Result OnSuccess<T>(this Result<T> result, Action<T> action)
		{
			if (result.Failure)
			{
				return result;
			}

			action(result.Value);

			return Result.Ok();
		}

		public static Result<T> OnSuccess<T>(this Result result, Func<T> func)
		{
			if (result.Failure)
			{
				// A non-generic failure is rewrapped as Result<T> with the same message, because
				// it has no T value to carry.
				return Result.Fail<T>(result.Error);
			}

			// func must return a non-null value, or the Result<T> constructor contract fails.
			return Result.Ok(func());
		}

		public static Result<T> OnSuccess<T>(this Result result, Func<Result<T>> func)
		{
			if (result.Failure)
			{
				return Result.Fail<T>(result.Error);
			}

			return func();
		}

		public static Result OnSuccess<T>(this Result<T> result, Func<T, Result> func)
		{
			if (result.Failure)
			{
				return result;
			}

			return func(result.Value);
		}

		public static Result OnFailure(this Result result, Action action)
		{
			if (result.Failure)
			{
				action();
			}

			return result;
		}

		public static Result OnFailure(this Result result, Action<Result> action)
		{
			if (result.Failure)
			{
				action(result);
			}

			return result;
		}

		public static Result<T> OnFailure<T>(this Result<T> result, Action<Result<T>> action)
		{
			if (result.Failure)
			{
				action(result);
			}

			return result;
		}

		public static Result OnBoth(this Result result, Action<Result> action)
		{
			action(result);
			return result;
		}

		public static T OnBoth<T>(this Result result, Func<Result, T> func)
		{
			return func(result);
		}
	}
}
