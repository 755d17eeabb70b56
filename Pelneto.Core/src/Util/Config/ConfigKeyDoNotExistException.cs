/*
 * Exception for a configuration key that is not found; the logger overload also writes the message
 * as an error when the instance is built.
 */
using System;
using Pelneto.Log;

namespace Pelneto.Util.Config
{
	[Serializable]
	public class ConfigKeyDoNotExistException : Exception
	{
		public ConfigKeyDoNotExistException()
		{
		}

		public ConfigKeyDoNotExistException(string message, ILogger log)
			: base(message)
		{
			// Logging happens on every construction, so it happens even if the exception is later
			// caught.
			log.LogError(message, null);
		}

		public ConfigKeyDoNotExistException(string message) : base(message)
		{
		}

		public ConfigKeyDoNotExistException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
