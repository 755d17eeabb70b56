using System;
using System.Management;

namespace TorneVan.Wmi
{
    /// <summary>
    /// Provides access to the Win32_DiskDrive WMI class.
    /// </summary>
    /// <remarks>
    /// Win32_DiskDrive represents a disk drive as seen by a computer running the Windows
    /// operating system. Any interface to a hard disk fixed in the computer is valid,
    /// including Integrated Drive Electronics (IDE) and Small Computer System Interface (SCSI).
    /// </remarks>
    public class HardDrive
    {
        public string Model { get; set; }

        public string InterfaceType { get; set; }

        public string SerialNo { get; set; }

        public string BytesPerSector { get; set; }

        public string MediaType { get; set; }

        public string Partitions { get; set; }

        public string SectorsPerTrack { get; set; }

        public string Signature { get; set; }

        public string Size { get; set; }

        /// <summary>
        /// FreeSpace is never assigned here, so it stays null.
        /// </summary>
        public string FreeSpace { get; set; }

        public string Status { get; set; }

        public string TotalCylinders { get; set; }

        public string TotalHeads { get; set; }

        public string TotalSectors { get; set; }

        public string TotalTracks { get; set; }

        public string TracksPerCylinder { get; set; }

        public HardDrive(ManagementObject wmiDisk)
        {
            const string dFlt = "Unknown";
            Model = Convert.ToString(wmiDisk, "Model", dFlt);
            InterfaceType = Convert.ToString(wmiDisk, "InterfaceType", dFlt);
            BytesPerSector = Convert.ToString(wmiDisk, "BytesPerSector", dFlt);
            MediaType = Convert.ToString(wmiDisk, "MediaType", dFlt);
            Partitions = Convert.ToString(wmiDisk, "Partitions", dFlt);
            SectorsPerTrack = Convert.ToString(wmiDisk, "SectorsPerTrack", dFlt);
            Signature = Convert.ToString(wmiDisk, "Signature", dFlt);
            Size = Convert.ToString(wmiDisk, "Size", "0");
            Status = Convert.ToString(wmiDisk, "Status", dFlt);
            TotalCylinders = Convert.ToString(wmiDisk, "TotalCylinders", dFlt);
            TotalHeads = Convert.ToString(wmiDisk, "TotalHeads", dFlt);
            TotalSectors = Convert.ToString(wmiDisk, "TotalSectors", dFlt);
            TotalTracks = Convert.ToString(wmiDisk, "TotalTracks", dFlt);
            TracksPerCylinder = Convert.ToString(wmiDisk, "TracksPerCylinder", dFlt);
            // On Windows XP, WmiManager.HardDisks may overwrite this value with the serial from
            // Win32_PhysicalMedia.
            SerialNo = Convert.ToString(wmiDisk, "SerialNumber", dFlt);
        }
    }
}
