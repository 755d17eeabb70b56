/// <summary>
/// Holds internal constant version strings; the last adds build metadata after a plus sign.
/// </summary>
internal static class CytaviaVersion
{
	internal const string Version = "25.02.02";

	internal const string InformationalVersion = "25.02.02";

	internal const string Semver = "25.02.02+Branch.main.Sha.554ab086ff728526108bae12250c23b896e8e831";
}
