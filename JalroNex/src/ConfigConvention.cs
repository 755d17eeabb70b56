namespace JalroNex
{
    /// <summary>
    /// Hardwired convention about version folder inside update folder
    /// </summary>
    public static class ConfigConvention
    {
        /// <summary>
        /// The default is folder install, "f".
        /// </summary>
        public const string DefaultUpdateMethod = VersionFolderInstall;
        /// <summary>
        /// Default number of kept versions.
        /// </summary>
        public const int VersionsToKeep = 2;

        // Protocol convention
        public const string VersionFolderInstall= "f";
        public const string ProtocolVersion6 = "6";
        public const string ProtocolVersion7 = "7";
    }
}
