namespace Pelneto.Cezdlih.Properties;

/// <summary>
/// Exposes the shared version constants under this assembly's title; edit CytaviaVersion, not these,
/// to change the version.
/// </summary>
public static class CezdlihAssembly
{
    public const string Title = "Pelneto.Cezdlih.x86.net48";
    public const string Version = CytaviaVersion.Version;
    public const string InformationalVersion = CytaviaVersion.InformationalVersion;
    public const string Semver = CytaviaVersion.Semver;
}
