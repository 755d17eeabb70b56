/*
 * Holds one manifest entry: a file's relative name, its hash and its status. The constructor sets
 * all three, and they cannot be changed from outside.
 */
namespace Pelneto.Manifest
{
    public class PackagedFile
    {
        public string Name { get; private set; }

        public string Hash { get; private set; }

        public ManifestFileStatus Status { get; private set; }

        public PackagedFile(string name, string hash, ManifestFileStatus status)
        {
            Name = name;
            Hash = hash;
            Status = status;
        }
    }
}
