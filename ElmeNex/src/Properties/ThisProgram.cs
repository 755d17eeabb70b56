namespace ElmeNex.Properties
{
	/// <summary>
	/// ThisProgram.
	/// </summary>
	public static class ThisProgram
	{
		/// <summary>
		/// From .csproj. Visible.
		/// </summary>
		public const string Title = "ElmeNex.x86.net48";

		/// <summary>
		/// From .csproj AssemblyName. Internal. Same as AssemblyName.
		/// </summary>
		internal const string InternalName = "ElmeNex";

		/// <summary>
		/// From .csproj. Internal.
		/// </summary>
		internal const string Guid = "bb3120fc-8195-4ce3-8539-1e298ac75632";

		/// <summary>
		/// These constants are bound at compile time to CytaviaVersion, so changing a version means
		/// editing CytaviaVersion and rebuilding.
		/// </summary>
		internal const string Version = CytaviaVersion.Version;
		internal const string InformationalVersion = CytaviaVersion.InformationalVersion;
		internal const string Semver = CytaviaVersion.Semver;
	}
}

internal static class CytaviaVersion
{
	internal const string Version = "25.02.01";
	internal const string InformationalVersion = "25.02.01";
	/// <summary>
	/// Semver adds build metadata after '+', while Version and InformationalVersion hold only the
	/// number.
	/// </summary>
	internal const string Semver = "25.02.01+Branch.main.Sha.8852239f33d200c3acc7cfaa521dad97b4e2bd7c";
}
