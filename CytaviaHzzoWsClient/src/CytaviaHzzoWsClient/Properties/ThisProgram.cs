namespace CytaviaHzzoWsClient.Properties
{
	/// <summary>
	/// Assembly identity values. The version fields must match those in CytaviaVersion so reported and
	/// built versions agree.
	/// </summary>
	public static class ThisProgram
	{
		public const string Title = "CytaviaHzzoWsClient.x86.net48";

		internal const string InternalName = "CytaviaHzzoWsClient";

		internal const string Description = "Komunikacija s HZZO Web servisima";

		internal const string Guid = "096a0130-c690-4256-8b5e-6c5064b9c65b";

		internal const string Version = "25.02.01";

		internal const string InformationalVersion = "25.02.01";

		internal const string Semver = "25.02.01+Branch.main.Sha.7a89398a98bf9fb3f23808336c904390e14abf5e";
	}
}
