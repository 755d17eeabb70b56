// A small stand-in for the outside library SevenZipSharp, written from its callers in this repo.
namespace SevenZip
{
    /// <summary>One entry of an archive, as listed by 7z.</summary>
    public struct ArchiveFileInfo
    {
        internal ArchiveFileInfo(int index, string fileName, bool isDirectory)
        {
            Index = index;
            FileName = fileName;
            IsDirectoryEntry = isDirectory;
        }

        /// <summary>Position of the entry in the archive, as taken by SevenZipExtractor.ExtractFiles.</summary>
        public int Index { get; }

        /// <summary>Path of the entry inside the archive, with the separators 7z prints.</summary>
        public string FileName { get; }

        internal bool IsDirectoryEntry { get; }
    }
}
