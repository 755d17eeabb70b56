/*
 * Plain data holder with no logic of its own; WmiManager.Motherboards creates one and fills its
 * board, BIOS and memory properties from three separate WMI queries.
 */
namespace TorneVan.Wmi
{
    /// <summary>
    /// Holds data from the Win32_BaseBoard, Win32_BIOS and Win32_PhysicalMemory WMI classes.
    /// </summary>
    public class Motherboard
    {
        public string Description { get; set; }

        public string Manufacturer { get; set; }

        public string Product { get; set; }

        public string Version { get; set; }
        public string BiosDescription { get; set; }

        public string BiosManufacturer { get; set; }

        public string BiosReleaseDate { get; set; }

        public string BiosSmbiosBiosVersion { get; set; }

        public string BiosVersion { get; set; }

        public string RamBankLabel { get; set; }

        /// <summary>
        /// Holds only the Capacity text of the last memory module read, not a total.
        /// </summary>
        public string RamCapacity { get; set; }

        public string RamDataWidth { get; set; }

        public string RamDeviceLocator { get; set; }

        public string RamPositionInRow { get; set; }

        public string RamTag { get; set; }

        public string RamTotalWidth { get; set; }
    }
}
