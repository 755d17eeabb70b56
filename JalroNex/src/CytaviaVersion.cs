/// <summary>
/// Build version strings; Semver adds branch and Sha labels to the version.
/// </summary>
internal static class CytaviaVersion
{
    internal const string Version = "25.02.01";
    internal const string InformationalVersion = "25.02.01";
    internal const string Semver = "25.02.01+Branch.main.Sha.64ecb6c6feb11b675b22d5f07316019c6350546f";
}
