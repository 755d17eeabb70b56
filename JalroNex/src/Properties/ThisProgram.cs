/*
 * Compile-time constants that identify this program by title, internal name, GUID and version
 * strings.
 */
namespace JalroNex.Properties;

public static class ThisProgram
{
    public const string Title = "JalroNex.net48";
    public const string InternalName = "JalroNex";
    public const string ProgramGuid = "52AEAA65-4BA9-4300-888A-ADFFE1DB3B42";
    public const string Version = "25.02.01";
    public const string InformationalVersion = "25.02.01";
    /// <summary>
    /// The same version as Version, with build metadata after the plus sign giving the branch and
    /// commit hash.
    /// </summary>
    public const string Semver = "25.02.01+Branch.main.Sha.64ecb6c6feb11b675b22d5f07316019c6350546f";
}
