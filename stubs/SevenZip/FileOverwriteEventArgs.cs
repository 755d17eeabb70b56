// A small stand-in for the outside library SevenZipSharp, written from its callers in this repo.
using System;

namespace SevenZip
{
    /// <summary>
    /// Raised by SevenZipExtractor.FileExists before an extracted file replaces an existing one.
    /// Cancel starts false (overwrite); a handler sets it to true to keep the existing file.
    /// </summary>
    public sealed class FileOverwriteEventArgs : EventArgs
    {
        internal FileOverwriteEventArgs()
        {
        }

        public bool Cancel { get; set; }
    }
}
