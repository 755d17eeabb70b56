/// <summary>
/// Holds version strings as compile-time constants, visible only inside this assembly.
/// </summary>
internal static class CytaviaVersion
{
  internal const string Version = "25.03.01";
  internal const string InformationalVersion = "25.03.01";
  internal const string Semver = "25.03.01+Branch.main.Sha.b50f33cc6110d32ad729166d59b648219fa48471";
}
