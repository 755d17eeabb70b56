/// <summary>
/// Internal compile-time version constants; Semver adds branch and commit after '+'.
/// </summary>
internal static class CytaviaVersion {
    internal const string Version = "25.02.02";
    internal const string InformationalVersion = "25.02.02";
    internal const string Semver = "25.02.02+Branch.main.Sha.e1defc8381eae3f3b549843f745547319565173c";
}
