using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace TorneVan
{
    /// <summary>
    /// Makes native libraries that ship beside the program (the smart-card DLLs) loadable: the
    /// program's own folder is set as the process DLL search folder before the first P/Invoke.
    /// </summary>
    public static class DllFolderManager
    {
        private static string s_dllSearchFolder = string.Empty;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetDllDirectory(string lpPathName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint GetDllDirectory(uint nBufferLength, StringBuilder lpBuffer);

        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Sets the program's folder as the DLL search folder. Elsewhere than on Windows the
        /// runtime already looks in the program's folder, so only the folder is remembered.
        /// </summary>
        public static bool SetStandardDllSearchFolder()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            if (IsWindows && !SetDllDirectory(folder))
            {
                return false;
            }
            s_dllSearchFolder = folder;
            return true;
        }

        /// <summary>
        /// The DLL search folder in effect; empty when none was set.
        /// </summary>
        public static string GetDllSearchFolder()
        {
            if (!IsWindows)
            {
                return s_dllSearchFolder;
            }
            var sb = new StringBuilder(1024);
            var len = GetDllDirectory((uint)sb.Capacity, sb);
            return len == 0 ? string.Empty : sb.ToString();
        }
    }
}
