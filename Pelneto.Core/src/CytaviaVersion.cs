/// <summary>
/// Build version constants; Semver adds Branch and Sha metadata after a plus sign.
/// </summary>
internal static class CytaviaVersion
{
    internal const string Version = "25.02.01";
    internal const string InformationalVersion = "25.02.01";
    internal const string Semver = "25.02.01+Branch.main.Sha.422771ef725e61a3c2eb5b046e6b46e3d3e39754";
}
