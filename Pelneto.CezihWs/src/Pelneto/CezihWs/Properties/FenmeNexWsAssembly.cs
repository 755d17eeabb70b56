namespace Pelneto.CezihWs.Properties
{
	/// <summary>
	/// These values duplicate CytaviaVersion and the assembly attributes, so change them together.
	/// </summary>
	public static class FenmeNexWsAssembly
	{
		public const string Title = "Pelneto.CezihWs.x86.net48";

		public const string Version = "25.02.02";

		public const string InformationalVersion = "25.02.02";

		public const string Semver = "25.02.02+Branch.main.Sha.678a778e705db86a5b1c8fee6adad91f62140650";
	}
}
