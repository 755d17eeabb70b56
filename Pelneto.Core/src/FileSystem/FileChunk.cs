namespace Pelneto.FileSystem
{
    /// <summary>
    /// One part of a file cut by FileSplitter: its number (from 1), its bytes and their hash.
    /// </summary>
    public class FileChunk
    {
        private readonly byte[] _data;

        public FileChunk(int chunkNo, byte[] data, string hash)
        {
            ChunkNo = chunkNo;
            _data = data;
            Hash = hash;
        }

        public int ChunkNo { get; }

        public string Hash { get; }

        public byte[] Data() => _data;
    }
}
