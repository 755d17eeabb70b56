/*
 * Defines an exception type that passes its message and optional inner exception straight to
 * Exception and adds no fields of its own.
 */
using System;

namespace CezihContracts
{
    [Serializable]
    public class CytaviaException : Exception
    {
        public CytaviaException()
        {
        }

        public CytaviaException(string message) : base(message)
        {
        }

        public CytaviaException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Works with the Serializable attribute so that serialization can rebuild an instance,
        /// with the base Exception restoring its message and inner exception.
        /// </summary>
        protected CytaviaException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        {
        }
    }
}
