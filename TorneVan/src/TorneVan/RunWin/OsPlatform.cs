using System;

namespace TorneVan.RunWin
{
    /// <summary>
    /// Facts about the operating system the program runs on.
    /// </summary>
    public static class OsPlatform
    {
        /// <summary>
        /// Bitness of the operating system, not of this process.
        /// </summary>
        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
