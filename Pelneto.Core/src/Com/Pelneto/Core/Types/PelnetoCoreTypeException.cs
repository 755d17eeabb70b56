/*
 * Defines a serializable exception type whose three constructors only forward an optional message
 * and inner exception to the base Exception.
 */
using System;

namespace Com.Pelneto.Core.Types
{
    [Serializable]
    public class PelnetoCoreTypeException : Exception
    {
        public PelnetoCoreTypeException()
        {
        }

        public PelnetoCoreTypeException(string message) : base(message)
        {
        }

        public PelnetoCoreTypeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
