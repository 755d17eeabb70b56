/*
 * Serializable exception for hashing failures, offering the three conventional constructors, each
 * handing its message and inner exception straight to Exception.
 */
using System;

namespace Pelneto.Hash
{
    [Serializable]
    public class HashException : Exception
    {
        #region Constructors

        public HashException()
        {
        }

        public HashException(string message)
            : base(message)
        {
        }

        public HashException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion Constructors
    }
}
