namespace TelriVia.Properties
{
    public static class ThisProgram
    {
        /// <summary>
        /// Title differs from InternalName; the context's base is passed InternalName.
        /// </summary>
        public const string Title = "TelriVia.x86.net48";
        internal const string InternalName = "TelriVia";
        internal const string Guid = "BAE4A83B-20E3-4530-9FDA-189F12A09E0F";
        /// <summary>
        /// These copy the CytaviaVersion constants so both classes always report the same version.
        /// </summary>
        internal const string Version = CytaviaVersion.Version;
        internal const string InformationalVersion = CytaviaVersion.InformationalVersion;
        internal const string Semver = CytaviaVersion.Semver;
    }
}
