// A small stand-in for the outside library SevenZipSharp, written from its callers in this repo.
// Only the enum values the callers use, plus the value each property starts with.
namespace SevenZip
{
    /// <summary>Format of the archive written; passed to 7z as -t.</summary>
    public enum OutArchiveFormat
    {
        /// <summary>-t7z</summary>
        SevenZip = 0,
    }

    /// <summary>How an archive is written.</summary>
    public enum CompressionMode
    {
        /// <summary>A new archive replaces any file of the same name.</summary>
        Create = 0,
    }

    /// <summary>Compression level; passed to 7z as -mx.</summary>
    public enum CompressionLevel
    {
        /// <summary>-mx5, 7z's own default; the level a new compressor starts with.</summary>
        Normal = 0,
        /// <summary>-mx7</summary>
        High = 1,
    }

    /// <summary>Compression method of the first coder; passed to 7z as -m0.</summary>
    public enum CompressionMethod
    {
        /// <summary>No -m0 switch: 7z chooses (LZMA2 for .7z).</summary>
        Default = 0,
        /// <summary>-m0=PPMd</summary>
        Ppmd = 1,
    }
}
