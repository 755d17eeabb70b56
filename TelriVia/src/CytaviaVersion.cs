/// <summary>
/// Version strings for the program; the CytaviaJaldenoContext constructor passes Version and Semver
/// to its base.
/// </summary>
internal static class CytaviaVersion
{
    internal const string Version = "25.02.01";
    internal const string InformationalVersion = "25.02.01";
    internal const string Semver = "25.02.01+Branch.main.Sha.3f395c11fdeaba9fb082bff6fe3114fd3ffd356f";
}
