/// <summary>
/// Holds the release version strings that ThisProgram reuses; Semver appends build metadata after
/// the plus sign.
/// </summary>
internal static class CytaviaVersion
{
	internal const string Version = "25.02.01";
	internal const string InformationalVersion = "25.02.01";
	internal const string Semver = "25.02.01+Branch.main.Sha.de55f79c03399e912b40b0a0920cbdd9d18b1416";
}
