using System;
using System.Management;

namespace TorneVan.Wmi
{
    /// <summary>
    /// Provides access to the Win32_Volume WMI class.
    /// </summary>
    public class Volume
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string DeviceId { get; set; }

        public string SerialNumber { get; set; }

        public string DriveType { get; set; }

        public string FileSystem { get; set; }

        public int MaximumFileNameLength { get; set; }

        public double FreeSpace { get; set; }
        public double Capacity { get; set; }
        public bool BootVolume { get; set; }
        public bool SystemVolume { get; set; }
        public bool PageFilePresent { get; set; }
        public bool Compressed { get; set; }
        public bool DirtyBitSet { get; set; }
        public DiskAccessMode Access { get; set; }

        public Volume(ManagementObject wmiVolume)
        {
            Name = Convert.ToString(wmiVolume, "Name");
            DeviceId = Convert.ToString(wmiVolume, "DeviceID");
            SerialNumber = Convert.ToString(wmiVolume, "SerialNumber");
            DriveType = Convert.ToString(wmiVolume, "DriveType");
            FileSystem = Convert.ToString(wmiVolume, "FileSystem");
            Description = Convert.ToString(wmiVolume, "Description");
            // The five flags are read through the boolean helper, not by string comparison as
            // LogicalDisk.Compressed is.
            BootVolume = Convert.ToBool(wmiVolume, "BootVolume");
            SystemVolume = Convert.ToBool(wmiVolume, "SystemVolume");
            PageFilePresent = Convert.ToBool(wmiVolume, "PageFilePresent");
            Compressed = Convert.ToBool(wmiVolume, "Compressed");
            DirtyBitSet = Convert.ToBool(wmiVolume, "DirtyBitSet");
            MaximumFileNameLength = Convert.ToInt32(wmiVolume, "MaximumFileNameLength");
            // FreeSpace and Capacity are kept as double byte counts straight from the helper, with
            // no unit conversion.
            FreeSpace = Convert.ToDouble(wmiVolume, "FreeSpace");
            Capacity = Convert.ToDouble(wmiVolume, "Capacity");

            var access = Convert.ToString(wmiVolume, "Access");
            try
            {
                // Case-insensitive match against DiskAccessMode names, with numeric text accepted
                // too; anything Enum.Parse rejects is caught and becomes Unknown.
                Access = (DiskAccessMode)Enum.Parse(typeof(DiskAccessMode), access, true);
            }
            catch
            {
                Access = DiskAccessMode.Unknown;
            }
        }
    }
}
