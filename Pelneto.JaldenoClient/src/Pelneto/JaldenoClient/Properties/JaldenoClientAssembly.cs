namespace Pelneto.JaldenoClient.Properties
{
    /// <summary>
    /// Values equal CytaviaVersion's, including the commit hash after '+' in Semver.
    /// </summary>
    public static class JaldenoClientAssembly
    {
        public const string Title = @"Pelneto.JaldenoClient.x86.net48";
        public const string Version = @"25.02.02";
        public const string InformationalVersion = @"25.02.02";
        public const string Semver = @"25.02.02+Branch.main.Sha.e1defc8381eae3f3b549843f745547319565173c";
    } // class
} // namespace
