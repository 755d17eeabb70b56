namespace Pelneto.Core
{
    using System;

    /// <summary>
    /// Represents an exception that code contract library threw.
    /// </summary>
    [Serializable]
    public class CodeContractException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeContractException"/> class.
        /// </summary>
        public CodeContractException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeContractException"/> class.
        /// </summary>
        /// <param name="message">
        /// The message that describes the error.
        /// </param>
        public CodeContractException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeContractException"/> class.
        /// </summary>
        /// <param name="message">
        /// The message that describes the error.
        /// </param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception.
        /// </param>
        public CodeContractException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
