/*
 * A plain exception type for this library's core that adds no state of its own and only passes its
 * message and inner exception on to the base Exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Pelneto.Core
{
#pragma warning disable S3925 // "ISerializable" should be implemented correctly
    [Serializable]
    public class PelnetoCoreException : Exception
    {
#pragma warning disable IDE0060 // Remove unused parameter
        public PelnetoCoreException()
        {
        }

        public PelnetoCoreException(string message)
            : base(message)
        { }

        public PelnetoCoreException(string message, Exception innerException)
            : base(message, innerException)
        { }
#pragma warning restore IDE0060 // Remove unused parameter
    }
#pragma warning restore S3925 // "ISerializable" should be implemented correctly
}
