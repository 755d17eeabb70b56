using System.IO;

namespace Pelneto.ContentIO
{
    /// <summary>
    /// Provides a way to read/stream text/file content from/to a file.
    /// </summary>
    public static class ContentReader
    {
        /// <summary>
        /// Instantiate a new instance of a StreamReader.
        /// </summary>
        public static TextReader CreateFileReader(string fileName)
        {
            //If I need to use other file stream reader I change this method, thus the other methods do not need to be changed.
            return new StreamReader(fileName);
        }
    }


}
