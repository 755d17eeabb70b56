using System;

namespace TorneVan.Info
{
    /// <summary>
    /// Finds the newest installed .NET Framework 4.x from the Release value that its setup writes
    /// to the registry.
    /// </summary>
    public static class FrameworkVersionDetection
    {
        private const string NdpFullSubKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";

        /// <summary>
        /// Returns e.g. "4.8.1"; without the registry value (no 4.5+ setup, or not Windows) it
        /// returns the running CLR version.
        /// </summary>
        public static string LatestInstalledHumanReadable()
        {
            string release = null;
            try
            {
                release = RegistryWrapper.GetHKLMvalue(NdpFullSubKey, "Release");
            }
            catch (Exception)
            {
                // no registry access: fall back to the runtime version
            }

            return int.TryParse(release, out int value) ? ReleaseToVersion(value) : Environment.Version.ToString();
        }

        /// <summary>
        /// Lowest Release value of each 4.x version, as its installer writes it.
        /// </summary>
        private static string ReleaseToVersion(int release)
        {
            if (release >= 533320) return "4.8.1";
            if (release >= 528040) return "4.8";
            if (release >= 461808) return "4.7.2";
            if (release >= 461308) return "4.7.1";
            if (release >= 460798) return "4.7";
            if (release >= 394802) return "4.6.2";
            if (release >= 394254) return "4.6.1";
            if (release >= 393295) return "4.6";
            if (release >= 379893) return "4.5.2";
            if (release >= 378675) return "4.5.1";
            if (release >= 378389) return "4.5";
            return "4.0";
        }
    }
}
