using System;
using System.Collections.Generic;
using System.IO;
using Pelneto.Hash;
using Pelneto.Log;

namespace Pelneto.FileSystem
{
    /// <summary>
    /// Reads a file part by part (chunkSize bytes, the last one shorter), numbering the parts from 1,
    /// each with the Hasher hash of its bytes. An empty file gives no parts.
    /// </summary>
    public class FileSplitter : IFileSplitter
    {
        private readonly ILogger _logger;

        public FileSplitter(ILogger logger)
        {
            _logger = logger;
        }

        public IEnumerable<FileChunk> SplitFileToChunks(string file, int chunkSize, HashType hashType)
        {
            if (chunkSize <= 0) throw new ArgumentOutOfRangeException(nameof(chunkSize));
            _logger.LogDebug($"FileSplitter.SplitFileToChunks('{file}', {chunkSize})");
            using (FileStream fs = FsUtil.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int chunkNo = 0;
                byte[] buffer = new byte[chunkSize];
                int read;
                while ((read = ReadFull(fs, buffer)) > 0)
                {
                    byte[] data = new byte[read];
                    Array.Copy(buffer, data, read);
                    yield return new FileChunk(++chunkNo, data, Hasher.ComputeHash(data, hashType));
                }
            }
        }

        private static int ReadFull(Stream stream, byte[] buffer)
        {
            int total = 0, read;
            while (total < buffer.Length && (read = stream.Read(buffer, total, buffer.Length - total)) > 0)
                total += read;
            return total;
        }
    }
}
