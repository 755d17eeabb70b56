/// <summary>
/// Version constants kept equal to ThisProgram's Version, InformationalVersion and Semver.
/// </summary>
internal static class CytaviaVersion
{
    internal const string Version = "25.02.01";
    internal const string InformationalVersion = "25.02.01";
    internal const string Semver = "25.02.01+Branch.main.Sha.7a89398a98bf9fb3f23808336c904390e14abf5e";
}
