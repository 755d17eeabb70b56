/// <summary>
/// Internal version constants; CezihClientDll repeats the same values.
/// </summary>
internal static class CytaviaVersion
{
	internal const string Version = "25.03.01";
	internal const string InformationalVersion = "25.03.01";
	internal const string Semver = "25.03.01+Branch.main.Sha.7ed890adc1a1856d81e26313114c3448860cb79a";
}
