/*
 * Exception type that carries an optional message and inner exception, for reporting that a
 * certificate could not be obtained.
 */
using System;

namespace Pelneto.Exceptions
{
    [Serializable]
    public class CannotGetCertificateException : Exception
    {

        public CannotGetCertificateException()
        {
        }

        public CannotGetCertificateException(string message)
            : base(message)
        {
        }

        public CannotGetCertificateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
