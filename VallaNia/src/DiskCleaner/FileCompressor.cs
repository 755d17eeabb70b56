/*
 * Wraps the SevenZipSharp library to pack a set of files into one 7z archive. The constructor must
 * run before Compress, because it points the library at the native 7z.dll that matches the process
 * bitness.
 */
using System;
using System.IO;
using System.Reflection;
using Pelneto.Log;
using SevenZip;

namespace VallaNia.DiskCleaner
{
    public class FileCompressor
    {
        private readonly ILogger _logger;

        /// <summary>
        /// An empty or whitespace startupPath falls back to the folder of the executing assembly.
        /// The library path is set through a static call, so it applies to every SevenZipCompressor
        /// in the process.
        /// </summary>
        public FileCompressor(ILogger logger, string startupPath = "")
        {
            _logger = logger;
            if (string.IsNullOrWhiteSpace(startupPath))
            {
                startupPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }

            string platformString = "x86";
            // A pointer size of 8 bytes means a 64-bit process. In that case the dll is loaded
            // from the x64 subfolder, otherwise from x86.
            if (IntPtr.Size == 8)
            {
                platformString = "x64";
            }

            SevenZipCompressor.SetLibraryPath(Path.Combine(startupPath, platformString, "7z.dll"));
        }

        /// <summary>
        /// Returns false only for a compression failure, which is logged with the archive name. Any
        /// other exception, such as a bad dll path, goes to the caller.
        /// </summary>
        public bool Compress(string compressedFilename, string[] filesToCompress)
        {
            SevenZipCompressor compressor = new SevenZipCompressor
            {
                ArchiveFormat = OutArchiveFormat.SevenZip,
                CompressionMode = CompressionMode.Create,
                PreserveDirectoryRoot = false,
                DirectoryStructure = true
            };

            try
            {
                compressor.CompressFiles(compressedFilename, filesToCompress);
                return true;
            }
            catch (SevenZipCompressionFailedException comprEx)
            {
                _logger.LogException("FileCompressor.Compress " + compressedFilename, comprEx);
                return false;
            }
        }
    }
}
