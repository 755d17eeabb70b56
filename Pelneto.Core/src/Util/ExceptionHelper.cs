/*
 * Static helpers for classifying, logging and rendering exceptions. IsFatal walks through wrapper
 * exceptions to find conditions a process cannot recover from. The logging and string helpers
 * flatten an AggregateException one level into its inner exceptions. PrepareForRethrow rethrows
 * while keeping the original stack trace.
 */
using System;
using System.Collections.Generic;

using Pelneto.Log;
using Pelneto.Exceptions;

namespace Pelneto.Util
{
	public static class ExceptionHelper
	{
		public static bool IsFatal(Exception exception)
		{
			while (exception != null)
			{
				// InsufficientMemoryException derives from OutOfMemoryException but is excluded,
				// since it reports a failed up-front memory check rather than exhausted memory.
				if (exception is OutOfMemoryException && !(exception is InsufficientMemoryException) ||
					exception is System.Threading.ThreadAbortException ||
					exception is AccessViolationException ||
					exception is System.Runtime.InteropServices.SEHException ||
					exception is StackOverflowException)
				{
					return true;
				}

				// Only TypeInitializationException and TargetInvocationException are unwrapped;
				// any other non-fatal exception ends the search, so a fatal exception inside an
				// AggregateException is not found.
				if (!(exception is TypeInitializationException) && !(exception is System.Reflection.TargetInvocationException))
				{
					break;
				}
				exception = exception.InnerException;
			}

			return false;
		}

		public static void SaveException(this Exception ex, ILogger logger, string what = "")
		{
			// Only the first level is flattened, so a nested AggregateException is logged as a
			// single entry.
			if (ex is AggregateException exceptions)
			{
				foreach (var e in exceptions.InnerExceptions)
				{
					logger.LogException(what, e);
				}
			}
			else
			{
				logger.LogException(what, ex);
			}
		}

		public static string ExceptionToString(Exception ex, string delimiter = "\n")
		{
			if (ex is AggregateException exceptions)
			{
				var text = new List<string>();
				foreach (var e in exceptions.InnerExceptions)
				{
					text.Add(e.ToString());
				}
				return string.Join(delimiter, text);
			}

			return ex.ToString();
		}

		public static string DetailedExceptionToString(Exception ex, string delimiter = "\n=====\n")
		{
			if (ex == null)
			{
				return string.Empty;
			}

			if (ex is AggregateException exceptions)
			{
				var text = new List<string>();
				foreach (var e in exceptions.InnerExceptions)
				{
					// Null inner exceptions are skipped, and if none remain the result is an empty
					// string.
					if (e != null)
					{
						var xml = new ExceptionXElement(e);
						text.Add(xml.ToString());
					}
				}
				if (text.Count > 0)
				{
					return string.Join(delimiter, text.ToArray());
				}
				return string.Empty;
			}

			var xml2 = new ExceptionXElement(ex);
			return xml2.ToString();
		}

		public static bool IsSecureChannelException(this Exception ex)
		{
			return ex is System.Net.WebException && ex.Message == "The request was aborted: Could not create SSL/TLS secure channel.";
		}

		public static Exception PrepareForRethrow(Exception exception)
		{
			// Capture(...).Throw() always throws with the original stack trace kept, so the return
			// line is never reached.
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
			return exception;
		}
	}
}
