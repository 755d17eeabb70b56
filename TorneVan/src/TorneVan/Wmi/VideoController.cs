/*
 * Wraps one Win32_VideoController row: adapter RAM is read as a byte count and rewritten as a
 * megabyte string, compatibility, DAC type and caption get "Unknown" as a default, and the
 * remaining display and driver values are read with the two-argument helper and kept as text.
 */
using System;
using System.Globalization;
using System.Management;

namespace TorneVan.Wmi
{
    /// <summary>
    /// Provides access to the Win32_VideoController WMI class.
    /// </summary>
    public class VideoController
    {
        /// <summary>
        /// 1024 × 1024; divides the byte count into megabytes.
        /// </summary>
        private const int BytesInMb = 1048576;

        public string AdapterCompatibility { get; set; }

        public string AdapterDacType { get; set; }

        public string AdapterRam { get; set; }

        public string Caption { get; set; }

        public string CurrentBitsPerPixel { get; set; }

        public string CurrentHorizontalResolution { get; set; }

        public string CurrentNumberOfColors { get; set; }

        public string CurrentRefreshRate { get; set; }

        public string CurrentScanMode { get; set; }

        public string CurrentVerticalResolution { get; set; }

        public string DriverDate { get; set; }

        public string DriverVersion { get; set; }

        public string InstalledDisplayDrivers { get; set; }

        public string MaxRefreshRate { get; set; }

        public string MinRefreshRate { get; set; }

        public string Name { get; set; }

        public string VideoModeDescription { get; set; }

        public VideoController(ManagementObject wmiVideo)
        {
            AdapterCompatibility = Convert.ToString(wmiVideo, "AdapterCompatibility", "Unknown");
            AdapterDacType = Convert.ToString(wmiVideo, "AdapterDACType", "Unknown");
            // Holds the raw byte text only until the next two lines replace it; the "0" default,
            // unlike the "Unknown" ones nearby, is numeric text that float.Parse can read.
            AdapterRam = Convert.ToString(wmiVideo, "AdapterRAM", "0");
            // Parsed with the invariant culture, but the MB text below is formatted with the
            // current culture, so its decimal separator can vary. Non-numeric text makes
            // float.Parse throw out of the constructor.
            var ram = float.Parse(AdapterRam, CultureInfo.InvariantCulture);
            // Example: 2147483648 bytes / 1048576 = 2048, giving "2048 MB"; a count that is not a
            // whole number of megabytes yields a fraction.
            AdapterRam = (ram / BytesInMb).ToString() + " MB";
            Caption = Convert.ToString(wmiVideo, "Caption", "Unknown");
            CurrentBitsPerPixel = Convert.ToString(wmiVideo, "CurrentBitsPerPixel");
            CurrentHorizontalResolution = Convert.ToString(wmiVideo, "CurrentHorizontalResolution");
            CurrentNumberOfColors = Convert.ToString(wmiVideo, "CurrentNumberOfColors");
            CurrentRefreshRate = Convert.ToString(wmiVideo, "CurrentRefreshRate");
            CurrentScanMode = Convert.ToString(wmiVideo, "CurrentScanMode");
            CurrentVerticalResolution = Convert.ToString(wmiVideo, "CurrentVerticalResolution");
            DriverDate = Convert.ToString(wmiVideo, "DriverDate");
            DriverVersion = Convert.ToString(wmiVideo, "DriverVersion");
            InstalledDisplayDrivers = Convert.ToString(wmiVideo, "InstalledDisplayDrivers");
            MaxRefreshRate = Convert.ToString(wmiVideo, "MaxRefreshRate");
            MinRefreshRate = Convert.ToString(wmiVideo, "MinRefreshRate");
            Name = Convert.ToString(wmiVideo, "Name");
        }
    }
}
