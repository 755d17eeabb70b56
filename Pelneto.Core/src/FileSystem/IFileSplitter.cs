/*
 * Contract for splitting a file into FileChunk items by size and HashType.
 */
using System.Collections.Generic;
using Pelneto.Hash;

namespace Pelneto.FileSystem
{
    public interface IFileSplitter
    {
        IEnumerable<FileChunk> SplitFileToChunks(string file, int chunkSize, HashType hashType);
    }
}
