/// <summary>
/// Holds the build version strings as internal constants, visible only inside this assembly.
/// </summary>
internal static class CytaviaVersion
{
    internal const string Version = "25.03.01";
    internal const string InformationalVersion = "25.03.01";
    internal const string Semver = "25.03.01+Branch.main.Sha.c0715d2b6d8dff056f38187a9ba182e65bd93f14";
}
