using System.IO;

namespace Pelneto.ContentIO
{
    /// <summary>
    /// Creates an IO point flow.
    /// </summary>
    public class ContentFileReader : IContentFileReader
    {
        /// <summary>
        /// Instantiate a new instance of a StreamReader.
        /// </summary>
        public TextReader CreateTextReader(string fileName)
        {
            // The caller owns the returned reader and must dispose it to release the file.
            return new StreamReader(fileName);
        }
    }
}
