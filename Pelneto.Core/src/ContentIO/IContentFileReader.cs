/*
 * Opens a named file and returns a TextReader over its content.
 */
using System.IO;

namespace Pelneto.ContentIO
{
    public interface IContentFileReader
    {
        TextReader CreateTextReader(string fileName);
    }
}
