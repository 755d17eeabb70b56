/*
 * An exception type whose one extra constructor also writes its message to a given logger as an
 * error.
 */
using System;

using Pelneto.Log;

namespace Pelneto.Core
{
    [Serializable]
    public class ProgramException : Exception
    {
        public ProgramException()
        {
        }

        public ProgramException(string message)
            : base(message)
        { }

        /// <summary>
        /// The message is logged when the exception is built, even if it is never thrown; the
        /// logger must not be null.
        /// </summary>
        public ProgramException(string message, ILogger logger)
            : base(message)
        {
            logger.LogError(message);
        }

        public ProgramException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
