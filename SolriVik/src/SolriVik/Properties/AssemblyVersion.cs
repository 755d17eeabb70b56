namespace SolriVik.StartUp
{
    /// <summary>
    /// The build-info constants the context is named with: the version and the version with its
    /// build metadata, both from CytaviaVersion.
    /// </summary>
    internal static class AssemblyVersion
    {
        internal const string String = CytaviaVersion.Version;
    }

    internal static class AssemblyGitInfo
    {
        internal const string String = CytaviaVersion.Semver;
    }
}
