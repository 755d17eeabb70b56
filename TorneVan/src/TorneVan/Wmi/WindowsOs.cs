/*
 * Wraps one Win32_OperatingSystem row as text. Most values are copied, some with "Unknown" as the
 * default, but the last boot time is converted to a date and replaced by the uptime measured at
 * construction, and the service pack text has its own fallback. A failure in the date conversion
 * propagates out of the constructor; WmiManager.Windows catches it and leaves its list empty.
 */
using System;
using System.Management;

namespace TorneVan.Wmi
{
    /// <summary>
    /// Provides access to the Win32_OperatingSystem WMI class.
    /// </summary>
    public class WindowsOs
    {
        public string BuildNumber { get; set; }

        public string Caption { get; set; }

        public string CountryCode { get; set; }

        public string CsdVersion { get; set; }

        public string CurrentTimeZone { get; set; }

        public string Description { get; set; }

        public string EncryptionLevel { get; set; }

        public string FreePhysicalMemory { get; set; }

        public string FreeVirtualMemory { get; set; }

        public string InstallDate { get; set; }

        /// <summary>
        /// Holds an uptime string such as "3 Day/s  4h :5m :6s", computed once when the object is
        /// built; it does not advance afterwards.
        /// </summary>
        public string LastBootTime { get; set; }

        public string NumberOfLicensedUsers { get; set; }

        public string Organization { get; set; }

        public string OSArchitecture { get; set; }

        public string RegisteredUser { get; set; }

        public string SerialNumber { get; set; }

        public string ServicePackMajorVersion { get; set; }

        public string ServicePackMinorVersion { get; set; }

        public string SystemDirectory { get; set; }

        public string SystemDrive { get; set; }

        public string TotalVirtualMemorySize { get; set; }

        public string TotalVisibleMemorySize { get; set; }

        public string Version { get; set; }

        public string WindowsDirectory { get; set; }


        public WindowsOs(ManagementObject wmiWindows)
        {
            // Default for the reads that pass one; BuildNumber, Caption, CountryCode, Description,
            // EncryptionLevel, the free memory figures, InstallDate and RegisteredUser are read
            // without it.
            const string dFlt = "Unknown";
            BuildNumber = Convert.ToString(wmiWindows, "BuildNumber");
            Caption = Convert.ToString(wmiWindows, "Caption");
            CountryCode = Convert.ToString(wmiWindows, "CountryCode");
            CurrentTimeZone = Convert.ToString(wmiWindows, "CurrentTimeZone", dFlt);

            // Only a NullReferenceException from this read is handled, yielding the longer
            // fallback text below instead of "Unknown"; other exceptions pass through.
            try
            {
                CsdVersion = Convert.ToString(wmiWindows, "CSDVersion", dFlt);
            }
            catch (NullReferenceException)
            {
                CsdVersion = "Unknown, or no service pack installed";
            }
            Description = Convert.ToString(wmiWindows, "Description");
            EncryptionLevel = Convert.ToString(wmiWindows, "EncryptionLevel");
            FreePhysicalMemory = Convert.ToString(wmiWindows, "FreePhysicalMemory");
            FreeVirtualMemory = Convert.ToString(wmiWindows, "FreeVirtualMemory");
            InstallDate = Convert.ToString(wmiWindows, "InstallDate");
            LastBootTime = Convert.ToString(wmiWindows, "LastBootUpTime");
            // The raw LastBootUpTime text is turned into a DateTime here; the property is
            // overwritten two lines on, so the raw text is not kept.
            var bootUpDate = Convert.ToDateTime(LastBootTime);
            // Elapsed time from boot to now; Days holds whole days and Hours, Minutes and Seconds
            // the remainder. Example: a boot exactly 26 h 5 m ago gives 1 day, 2 h, 5 m, 0 s.
            var upTime = DateTime.Now - bootUpDate;
            LastBootTime = upTime.Days + " Day/s  "
                + upTime.Hours + "h :" + upTime.Minutes + "m :"
                + upTime.Seconds + "s";
            NumberOfLicensedUsers = Convert.ToString(wmiWindows, "NumberOfLicensedUsers", dFlt);
            Organization = Convert.ToString(wmiWindows, "Organization", dFlt);
            OSArchitecture = Convert.ToString(wmiWindows, "OSArchitecture", dFlt);
            RegisteredUser = Convert.ToString(wmiWindows, "RegisteredUser");
            SerialNumber = Convert.ToString(wmiWindows, "SerialNumber", dFlt);
            SystemDirectory = Convert.ToString(wmiWindows, "SystemDirectory", dFlt);
            SystemDrive = Convert.ToString(wmiWindows, "SystemDrive", dFlt);
            TotalVirtualMemorySize = Convert.ToString(wmiWindows, "TotalVirtualMemorySize", dFlt);
            TotalVisibleMemorySize = Convert.ToString(wmiWindows, "TotalVisibleMemorySize", dFlt);
            Version = Convert.ToString(wmiWindows, "Version", dFlt);
            WindowsDirectory = Convert.ToString(wmiWindows, "WindowsDirectory", dFlt);
        }
    }
}
