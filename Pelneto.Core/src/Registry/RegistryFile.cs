using Pelneto.Extensions;

namespace Pelneto.Registry
{
    /// <summary>
    /// Representation of root node of tree loaded from file.
    /// </summary>
    public class RegistryFile : IRegistryFile
    {
        private readonly Storage _storage;

        private const string DefaultRootFolder = "Root";

        /// <summary>
        /// Creates new instance of <see cref="RegistryFile" />
        /// Root node name is "Root".
        /// </summary>
        public RegistryFile(RegistrySettings settings)
        {
            // A null settings object is rejected before any storage is created.
            Preconditions
                .CheckNotNull(settings, nameof(settings));

            // Until Load runs, Root is an empty folder named "Root".
            Root = new FolderEntry(DefaultRootFolder);
            _storage = new Storage(settings.StorageFile);
        }

        /// <summary>
        /// Root tree node.
        /// </summary>
        public IEntry Root { get; private set; }

        /// <summary>
        /// Saves the tree to file.
        /// Storage path is defined in Settings.
        /// </summary>
        public void Save()
        {
            _storage.Write(Root);
        }

        /// <summary>
        /// Reads the tree from file.
        /// Storage path is defined in Settings.
        /// </summary>
        public void Load()
        {
            // Load swaps in a new tree, and references taken from Root earlier still point at the
            // old one.
            Root = _storage.Read();
        }
    }
}
