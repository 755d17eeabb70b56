using System.Management;

namespace TorneVan.Wmi
{
    /// <summary>
    /// Provides access to the Win32_Processor WMI class.
    /// </summary>
    public class Cpu
    {
        /// <summary>
        /// Win32_Processor code: 0 x86, 5 ARM, 6 ia64, 9 x64, 12 ARM64.
        /// </summary>
        public string Architecture { get; set; }

        public string Manufacturer { get; set; }

        public int Cores { get; set; }

        public string Description { get; set; }

        public string Name { get; set; }

        public Cpu(ManagementObject wmiCpu)
        {
            Architecture = Convert.ToString(wmiCpu, "Architecture");
            Manufacturer = Convert.ToString(wmiCpu, "Manufacturer");
            Cores = Convert.ToInt32(wmiCpu, "NumberOfCores");
            Description = Convert.ToString(wmiCpu, "Description");
            Name = Convert.ToString(wmiCpu, "Name");
        }
    }
}
