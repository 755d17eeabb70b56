/*
 * Program identity constants, namely the title, internal name and GUID, with version strings taken
 * from CytaviaVersion. The same module-wide CA1303 suppression also appears in CytaviaVersion.cs.
 */
using System.Diagnostics.CodeAnalysis;

[assembly: SuppressMessage("Globalization", "CA1303:Metode koji nisu u konstantnoj poruci importa ne se prosljeÄ‘uju u parametar",
    Justification = "<NeprevedeneporukeIzkoda>", Scope = "module")]

namespace TaldaRio
{
    public static class ThisProgram
    {
        public const string Title = "TaldaRio.x86.net48";
        internal const string InternalName = "TaldaRio";
        internal const string Guid = "57A213F4-3C60-405B-96BE-411D7233D510";
        /// <summary>
        /// Taken from CytaviaVersion, so the version is edited in one place only.
        /// </summary>
        internal const string Version = CytaviaVersion.Version;
        /// <summary>
        /// The informational and semver strings are taken from CytaviaVersion in the same way.
        /// </summary>
        internal const string InformationalVersion = CytaviaVersion.InformationalVersion;
        internal const string Semver = CytaviaVersion.Semver;
    }
}
