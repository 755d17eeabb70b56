/*
 * Holds build identity constants for the assembly attributes: Title appends ".x86.net48" to
 * InternalName, giving "SolriVik.x86.net48", and the version strings come from CytaviaVersion.
 */
using System;

namespace SolriVik.Properties
{
    public static class ThisProgram
    {
        public const string Title = InternalName + ".x86.net48";
        internal const string InternalName = "SolriVik";
        internal const string Guid = "5585E821-D14B-4D3C-BA1A-7E55D089FB2A";

        internal const string Version = CytaviaVersion.Version;
        internal const string InformationalVersion = CytaviaVersion.InformationalVersion;
        internal const string Semver = CytaviaVersion.Semver;
    }
}
