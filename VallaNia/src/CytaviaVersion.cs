/// <summary>
/// Version strings kept as compile-time constants, which ThisProgram copies into its own identity.
/// </summary>
internal static class CytaviaVersion {
	internal const string Version = "25.02.01";
	internal const string InformationalVersion = "25.02.01";
	internal const string Semver = "25.02.01+Branch.main.Sha.9fce0a680819ec379347c776ddbf10a97ff5f388";
}
