using System;

namespace Pelneto.Exceptions
{
    /// <summary>
    /// Exception to be thrown when operations on a smart card are not actively in the scope, usually when using the single operation API.
    /// Applies to single operations API, thus is advised to return the remaining unused keys.
    /// </summary>
    [Serializable]
    public class SmartCardChangedException : Exception
    {
        /// <summary>
        /// The three constructors mirror those of Exception, so callers can throw it bare, with a
        /// message, or wrapping a cause.
        /// </summary>
        public SmartCardChangedException(): base()
        {
        }

        public SmartCardChangedException(string message): base(message)
        {
        }

        public SmartCardChangedException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
