/// <summary>
/// Holds the version strings as constants, which CezdlihAssembly republishes under its own title.
/// </summary>
internal static class CytaviaVersion
{
    internal const string Version = "25.02.01";
    internal const string InformationalVersion = "25.02.01";
    internal const string Semver = "25.02.01+Branch.main.Sha.e3891484e19c2cfb6e5f99f3aac92f78cff658cf";
}
