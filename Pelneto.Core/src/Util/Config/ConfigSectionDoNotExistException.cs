/*
 * Exception for a configuration section that is not found; only the overload with a logger has a
 * side effect, writing the message as an error at construction.
 */
using System;
using Pelneto.Log;

namespace Pelneto.Util.Config
{
	[Serializable]
	public class ConfigSectionDoNotExistException : Exception
	{
		public ConfigSectionDoNotExistException()
		{
		}

		public ConfigSectionDoNotExistException(string message, ILogger log)
			: base(message)
		{
			// A null logger makes this constructor fail here instead of producing the exception.
			log.LogError(message, null);
		}

		public ConfigSectionDoNotExistException(string message) : base(message)
		{
		}

		public ConfigSectionDoNotExistException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
