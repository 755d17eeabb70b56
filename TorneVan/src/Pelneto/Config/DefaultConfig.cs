/*
 * Builds a short Windows description string from the first operating system entry WMI reports.
 */
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Util;
using TorneVan.Info;
using TorneVan.RunWin;
using TorneVan.Wmi;
using System;
using System.ServiceProcess;

namespace Pelneto.Config
{
    public static class DefaultConfig
    {
        /// <summary>
        /// Returns windows description.
        /// </summary>
        /// <returns></returns>
        public static string GetOsRelease()
        {
            var osRelease = string.Empty;

            var wmi = new WmiManager();
            var ws = wmi.Windows;
            foreach (var windowsOs in ws)
            {
                if (OsPlatform.Is64BitOperatingSystem())
                {
                    osRelease = windowsOs.Caption + " x64";
                }
                else
                {
                    osRelease = windowsOs.Caption + " x86";
                }
                // OS bitness picks x64 or x86 while IntPtr.Size reflects the process, so a 32-bit
                // process on 64-bit Windows gives "... x64 <version> 32bit". With no WMI entry the
                // result is empty.
                osRelease += " " + windowsOs.Version + " " + (IntPtr.Size*8) + "bit";
                break;
            }

            return osRelease.Replace("Microsoft Windows ", "Win");
        }
    }
}
