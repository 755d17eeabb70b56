/*
 * Stamps the assembly with its title and version attributes and exposes the same version text as
 * constants, so code can read it without reflection.
 */
using System.Reflection;

[assembly: AssemblyTitle("Pelneto.CezihWs.x86.net48")]
[assembly: AssemblyVersion("25.2.2.0")]
[assembly: AssemblyFileVersion("25.2.2.0")]
[assembly: AssemblyInformationalVersion("25.02.02+Branch.main.Sha.678a778e705db86a5b1c8fee6adad91f62140650")]

internal static class CytaviaVersion
{
    internal const string Version = "25.02.02";

    internal const string InformationalVersion = "25.02.02";

    /// <summary>
    /// Same text as the AssemblyInformationalVersion attribute above; keep the two in step.
    /// </summary>
    internal const string Semver = "25.02.02+Branch.main.Sha.678a778e705db86a5b1c8fee6adad91f62140650";
}
