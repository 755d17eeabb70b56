using System;

namespace Pelneto.Exceptions
{
    /// <summary>
    /// Exception raised from the managed code access to the smart card.
    /// </summary>
    [Serializable]
    public class SmartCardException : Exception
    {
        /// <summary>
        /// Without arguments the base default message is used; the other two pass their arguments
        /// straight to Exception.
        /// </summary>
        public SmartCardException()
        {
        }

        public SmartCardException(string message): base(message)
        {
        }

        public SmartCardException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
