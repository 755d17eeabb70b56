namespace VallaNia.Properties
{
    /// <summary>
    /// Identitij programa.
    /// </summary>
    public static class ThisProgram
    {
        public const string Title = "VallaNia.net48";
        /// <summary>
        /// Given without the .exe extension.
        /// </summary>
        internal const string InternalName = "VallaNia";              // bez .exe
        internal const string Description = "Domarski poslovi za upravljanje pelnetoma";
        internal const string Guid = "44399FC2-5579-4057-9C3A-92354E348325";
        /// <summary>
        /// Taken from CytaviaVersion so all version strings share one source.
        /// </summary>
        internal const string Version = CytaviaVersion.Version;
        internal const string InformationalVersion = CytaviaVersion.InformationalVersion;
        internal const string Semver = CytaviaVersion.Semver;
    }
}
