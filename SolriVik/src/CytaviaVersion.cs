// ReSharper disable once CheckNamespace
internal static class CytaviaVersion
{
    internal const string Version = "25.02.01";
    internal const string InformationalVersion = Version;
    /// <summary>
    /// Adds build metadata after a plus sign; the part before it equals Version, which also feeds
    /// AssemblyVersion.
    /// </summary>
    internal const string Semver = Version + "+Branch.main.Sha.ebaae6f6bcfeb8e5276a0dc32e5f959bde611c10";
}
