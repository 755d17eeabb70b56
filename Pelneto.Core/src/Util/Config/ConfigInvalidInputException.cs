/*
 * Exception for invalid configuration input; the overload taking a logger records the message as
 * an error while constructing, before any throw happens.
 */
using System;
using Pelneto.Log;

namespace Pelneto.Util.Config
{
	[Serializable]
	public class ConfigInvalidInputException : Exception
	{
		public ConfigInvalidInputException()
		{
		}

		public ConfigInvalidInputException(string message, ILogger log)
			: base(message)
		{
			// The second argument is passed as null, and a null log fails on this call.
			log.LogError(message, null);
		}

		public ConfigInvalidInputException(string message) : base(message)
		{
		}

		public ConfigInvalidInputException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
