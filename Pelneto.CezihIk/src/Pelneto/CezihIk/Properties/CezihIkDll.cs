/*
 * Holds the library's title and version strings as public constants. AssemblyInfo passes Version
 * to both the assembly and file version attributes.
 */
namespace Pelneto.CezihIk.Properties
{
  public static class CezihIkDll
  {
    public const string Title = "Pelneto.CezihIk.x86.net48";
    public const string Version = "25.03.01";
    public const string InformationalVersion = "25.03.01";
    public const string Semver = "25.03.01+Branch.main.Sha.b50f33cc6110d32ad729166d59b648219fa48471";
  }
}
