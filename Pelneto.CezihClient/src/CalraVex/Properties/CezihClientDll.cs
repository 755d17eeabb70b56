/*
 * Holds assembly metadata as string constants; Version and InformationalVersion share one value,
 * and Semver appends a branch name and a commit hash to it.
 */
using System;

namespace CalraVex.Properties
{
  /// <summary>
  /// Assembly metadata constants; the version matches CytaviaVersion.
  /// </summary>
  public static class CezihClientDll
  {
	public const string Title = "Pelneto.CezihClient.x86.net48";
	public const string InternalName = "CezihClient";
	public const string Description = "Proxy beetwen OpenErp and Cezih.";
	public const string Version = "25.03.01";
	public const string InformationalVersion = "25.03.01";
	public const string Semver = "25.03.01+Branch.main.Sha.7ed890adc1a1856d81e26313114c3448860cb79a";
  }
}
