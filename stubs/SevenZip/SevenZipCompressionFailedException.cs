// A small stand-in for the outside library SevenZipSharp, written from its callers in this repo.
using System;
using System.Runtime.Serialization;

namespace SevenZip
{
    /// <summary>
    /// Thrown when an archive could not be written: 7z reported an error or a warning (for example
    /// an input file that could not be read), or an input file or folder does not exist.
    /// </summary>
    [Serializable]
    public class SevenZipCompressionFailedException : Exception
    {
        public SevenZipCompressionFailedException(string message) : base(message)
        {
        }

        public SevenZipCompressionFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected SevenZipCompressionFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
