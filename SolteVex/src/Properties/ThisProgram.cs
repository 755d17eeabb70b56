namespace SolteVex.Properties
{
	public static class ThisProgram
	{
		/// <summary>
		/// Produces "SolteVex.x86.net48".
		/// </summary>
		public const string Title = InternalName + ".x86.net48";

		internal const string InternalName = "SolteVex";
		internal const string Guid = "E0320519-8725-4784-87DF-D0F5BA4E88F3";
		/// <summary>
		/// All three version values come from CytaviaVersion, so only that file changes on
		/// release.
		/// </summary>
		internal const string Version = CytaviaVersion.Version;
		internal const string InformationalVersion = CytaviaVersion.InformationalVersion;
		internal const string Semver = CytaviaVersion.Semver;
	}
}
