namespace Pelneto.HzzoWs.Properties
{
	/// <summary>
	/// Holds assembly version metadata.
	/// </summary>
	public static class CytaviaHzzoWsDll
	{
		/// <summary>
		/// Title generated for this build.
		/// </summary>
		public const string Title = "Pelneto.HzzoWs.x86.net48";
		/// <summary>
		/// Main version generated for this build.
		/// </summary>
		public const string Version = "25.02.02";
		/// <summary>
		/// Informational version generated for this build.
		/// </summary>
		public const string InformationalVersion = "25.02.02";
		/// <summary>
		/// Semver generated for this build.
		/// </summary>
		public const string Semver = "25.02.02+Branch.main.Sha.554ab086ff728526108bae12250c23b896e8e831";
	}
}
