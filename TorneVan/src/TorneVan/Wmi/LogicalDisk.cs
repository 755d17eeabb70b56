/*
 * Builds a snapshot of one Win32_LogicalDisk row: text properties are copied as read, while the
 * compressed flag, free space, size and access mode become typed values, each with its own
 * fallback when the raw text does not fit.
 */
using System;
using System.Management;

namespace TorneVan.Wmi
{
    public class LogicalDisk
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string VolumeName { get; set; }

        public string VolumeSerialNumber { get; set; }

        public string DriveType { get; set; }

        public string FileSystem { get; set; }

        public double FreeSpace { get; set; }
        public double Size { get; set; }
        public bool Compressed { get; set; }
        public DiskAccessMode Access { get; set; }

        public LogicalDisk(ManagementObject wmiDisk)
        {
            Name = Convert.ToString(wmiDisk, "Name");
            VolumeName = Convert.ToString(wmiDisk, "VolumeName");
            VolumeSerialNumber = Convert.ToString(wmiDisk, "VolumeSerialNumber");
            DriveType = Convert.ToString(wmiDisk, "DriveType");
            FileSystem = Convert.ToString(wmiDisk, "FileSystem");
            Description = Convert.ToString(wmiDisk, "Description");

            // Upper-casing first makes the match case-insensitive, so "True" and "true" both give
            // true; any other text gives false.
            Compressed = Convert.ToString(wmiDisk, "Compressed").ToUpperInvariant() == "TRUE";

            // Zero stays as the result when the text is not a number under the current culture;
            // the same variable d is reused for Size below.
            FreeSpace = 0;
            if (double.TryParse(Convert.ToString(wmiDisk, "FreeSpace"), out var d))
            {
                FreeSpace = d;
            }

            Size = 0;
            if (double.TryParse(Convert.ToString(wmiDisk, "Size"), out d))
            {
                Size = d;
            }

            var access = Convert.ToString(wmiDisk, "Access");
            try
            {
                // Case-insensitive match against DiskAccessMode names, and Enum.Parse also accepts
                // numeric text; anything it rejects, such as an empty string, throws and falls to
                // Unknown.
                Access = (DiskAccessMode)Enum.Parse(typeof(DiskAccessMode), access, true);
            }
            catch
            {
                Access = DiskAccessMode.Unknown;
            }
        }
    }
}
