/*
 * Runs WMI queries against root\CIMV2 and turns each result row into one of the wrapper objects,
 * exposing them as read-only collections. Each collection property other than the four volume ones
 * queries on first use and keeps its list in a private field; a later call reuses it only if it is
 * non-empty, so an empty result is queried again every time. Volume lists are built fresh on each
 * access, filtered by drive type. Two adapter checks query IP-enabled adapter configurations and
 * match descriptions by ordinal substring.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using Pelneto.Extensions;

namespace TorneVan.Wmi
{
    public class WmiManager : IWmiManager
    {
        /// <summary>
        /// Namespace path passed to every collection query; the two IsNetworkResourceConnected
        /// overloads pass only a query string and use the searcher's default scope.
        /// </summary>
        private const string WmiScope = @"root\CIMV2";

        /// <summary>
        /// Fixed at construction: true when the OS major version is below 6, which turns on the
        /// extra serial-number pass in HardDisks.
        /// </summary>
        private readonly bool _isWinXP;

        /// <summary>
        /// Reset to zero and summed from the Capacity of every memory module each time Motherboards
        /// rebuilds its list; e.g. two modules of 8589934592 bytes give 17179869184.
        /// </summary>
        private float _totalRam;

        /// <summary>
        /// One cache list per collection property; null until first use, and reused only once
        /// non-empty.
        /// </summary>
        private List<HardDrive> _hddCollection;
        private List<Cpu> _cpuCollection;
        private List<Motherboard> _motherboardCollection;
        private List<VideoController> _graphicsCollection;
        private List<WindowsOs> _windowsCollection;
        private List<LogicalDisk> _logicalDiskCollection;
        private List<NetworkResource> _networkResourceCollection;
        private List<Printer> _printerCollection;


        public WmiManager()
        {
            _isWinXP = Environment.OSVersion.Version.Major < 6;
        }

        public ReadOnlyCollection<NetworkResource> NetworkResources
        {
            get
            {
                if ((_networkResourceCollection != null) && (_networkResourceCollection.Count != 0))
                {
                    return _networkResourceCollection.AsReadOnly();
                }

                // The field is replaced before querying, so a previously cached empty list is
                // discarded rather than appended to; the other cached properties follow the same
                // step.
                _networkResourceCollection = new List<NetworkResource>();
                using (var collection = new ManagementObjectSearcher(WmiScope, "SELECT * FROM Win32_NetworkConnection"))
                {
                    foreach (var wmiResource in collection.Get().Cast<ManagementObject>())
                    {
                        var resource = new NetworkResource(wmiResource);
                        _networkResourceCollection.Add(resource);
                    }
                }

                return _networkResourceCollection.AsReadOnly();
            }
        }

        /// <summary>
        /// Returns true as soon as one IP-enabled adapter's Description contains adapterDescription
        /// as a case-sensitive ordinal substring, e.g. "Intel" matches "Intel(R) Ethernet
        /// Connection". An empty string matches any adapter, since IndexOf returns 0 for it. A
        /// ManagementException from the query ends in false instead of propagating.
        /// </summary>
        public bool IsNetworkResourceConnected(string adapterDescription)
        {
            try
            {
                using (var collection = new ManagementObjectSearcher(@"SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'"))
                {
                    // Each adapter configuration row is wrapped as a NetworkResource, and only its
                    // Description is compared.
                    foreach (var resource in collection.Get().Cast<ManagementObject>().Select(wmiResource => new NetworkResource(wmiResource)))
                    {
                        if (resource.Description.IndexOf(adapterDescription, StringComparison.Ordinal) != -1)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (ManagementException)
            {
                // intentional
            }
            return false;
        }

        /// <summary>
        /// Základna pro načtení a porovnaní. Je vhodné pokud máme dva síťové adaptéry s odlišným názvem a potřebujeme zjistit jestli je třeba jeden z nich připojený.
        /// </summary>
        /// <param name="adapterDescriptions"></param>
        /// <returns></returns>
        public string IsNetworkResourceConnected(List<string> adapterDescriptions)
        {
            // Unlike the single-string overload, no exception is caught here. Rows are scanned in
            // WMI order and, within a row, the candidates in list order; the first hit returns
            // that adapter's full Description, and no match returns an empty string. Example:
            // candidates "Wi-Fi" and "Ethernet" against a row described "Realtek Ethernet" return
            // "Realtek Ethernet".
            adapterDescriptions.CheckNotNull(nameof(adapterDescriptions));
            using (var collection = new ManagementObjectSearcher($"SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'"))
            {
                foreach (var resource in collection.Get().Cast<ManagementObject>().Select(wmiResource => new NetworkResource(wmiResource)))
                {
                    var currentResource = resource.Description;
                    foreach (var machineName in adapterDescriptions)
                    {
                        // Ordinal and so case-sensitive; an empty candidate matches the first row.
                        if (currentResource.IndexOf(machineName, StringComparison.Ordinal) != -1)
                        {
                            return currentResource;
                        }
                    }
                }
            }
            return string.Empty;
        }


        public ReadOnlyCollection<LogicalDisk> LogicalDisks
        {
            get
            {
                if ((_logicalDiskCollection != null) && (_logicalDiskCollection.Count != 0))
                {
                    return _logicalDiskCollection.AsReadOnly();
                }

                _logicalDiskCollection = new List<LogicalDisk>();
                using (var collection = new ManagementObjectSearcher(WmiScope, "SELECT * FROM Win32_LogicalDisk"))
                {
                    foreach (var wmiDisk in collection.Get().Cast<ManagementObject>())
                    {
                        var disk = new LogicalDisk(wmiDisk);
                        _logicalDiskCollection.Add(disk);
                    }
                }

                return _logicalDiskCollection.AsReadOnly();
            }
        }

        public ReadOnlyCollection<HardDrive> HardDisks
        {
            get
            {
                if ((_hddCollection != null) && (_hddCollection.Count != 0))
                {
                    return _hddCollection.AsReadOnly();
                }

                _hddCollection = new List<HardDrive>();
                using (var hct = new ManagementObjectSearcher(WmiScope, "SELECT * FROM Win32_DiskDrive"))
                {
                    foreach (var wmiHd in hct.Get().Cast<ManagementObject>())
                    {
                        var hardDrive = new HardDrive(wmiHd);
                        _hddCollection.Add(hardDrive);
                    }
                }

                // On Windows XP the serial number is retrieved from
                // "Win32_PhysicalMedia" (Not on all HDDs)
                if (_isWinXP)
                {
                    // Pairs rows purely by position: the n-th Win32_PhysicalMedia row's
                    // SerialNumber, with "None" passed as the default, replaces the n-th drive's
                    // serial.
                    using (var hct = new ManagementObjectSearcher(WmiScope, "SELECT * FROM Win32_PhysicalMedia"))
                    {
                        var count = 0;
                        foreach (var wmiHd in hct.Get().Cast<ManagementObject>())
                        {
                            // Stops once every drive has been given a serial, so extra media rows
                            // are ignored; with fewer media rows, the remaining drives keep the
                            // serial read from Win32_DiskDrive.
                            if (count >= _hddCollection.Count)
                            {
                                break;
                            }
                            _hddCollection[count].SerialNo = Convert.ToString(wmiHd, "SerialNumber", "None");
                            count++;
                        }
                    }
                }

                return _hddCollection.AsReadOnly();
            }
        }

        public ReadOnlyCollection<Cpu> Cpus
        {
            get
            {
                if ((_cpuCollection != null) && (_cpuCollection.Count != 0))
                {
                    return _cpuCollection.AsReadOnly();
                }

                _cpuCollection = new List<Cpu>();
                using (var collection = new ManagementObjectSearcher(WmiScope, "SELECT * FROM Win32_Processor"))
                {
                    foreach (var wmiCpu in collection.Get().Cast<ManagementObject>())
                    {
                        var cpu = new Cpu(wmiCpu);
                        _cpuCollection.Add(cpu);
                    }
                }

                return _cpuCollection.AsReadOnly();
            }
        }

        public ReadOnlyCollection<WindowsOs> Windows
        {
            get
            {
                if ((_windowsCollection != null) && (_windowsCollection.Count != 0))
                {
                    return _windowsCollection.AsReadOnly();
                }

                _windowsCollection = new List<WindowsOs>();
                // Every exception is swallowed here, including ones thrown by the WindowsOs
                // constructor such as a boot time that fails to convert; when nothing was added,
                // the list stays empty and the query reruns on the next access.
                try
                {
                    using (var collection = new ManagementObjectSearcher(WmiScope, "SELECT * FROM Win32_OperatingSystem"))
                    {
                        foreach (var wmiWindows in collection.Get().Cast<ManagementObject>())
                        {
                            var os = new WindowsOs(wmiWindows);
                            _windowsCollection.Add(os);
                        }
                    }
                }
                catch
                {
                    // Intentionally eaten -- if the WMI query throws an exception the WindowsOs collection is empty.
                }
                return _windowsCollection.AsReadOnly();
            }
        }

        public ReadOnlyCollection<VideoController> GraphicsCards
        {
            get
            {
                if ((_graphicsCollection != null) && (_graphicsCollection.Count != 0))
                {
                    return _graphicsCollection.AsReadOnly();
                }

                // A VideoController whose adapter RAM text fails float.Parse throws out of this
                // getter, which has no catch.
                _graphicsCollection = new List<VideoController>();
                using (var collection = new ManagementObjectSearcher(WmiScope, "SELECT * FROM Win32_VideoController"))
                {
                    foreach (var wmiVideoController in collection.Get().Cast<ManagementObject>())
                    {
                        var gpu = new VideoController(wmiVideoController);
                        _graphicsCollection.Add(gpu);
                    }
                }

                return _graphicsCollection.AsReadOnly();
            }
        }

        public ReadOnlyCollection<Motherboard> Motherboards
        {
            get
            {
                // Because one Motherboard is added once the queries complete, this list holds at
                // most one entry and is reused from then on.
                if ((_motherboardCollection != null) && (_motherboardCollection.Count > 0))
                {
                    return _motherboardCollection.AsReadOnly();
                }

                _motherboardCollection = new List<Motherboard>();
                _totalRam = 0;
                using (var hct = new ManagementObjectSearcher(WmiScope, "SELECT * FROM Win32_BaseBoard"))
                {
                    // A single object collects all three queries; when a query returns several
                    // rows, each overwrites the previous values, so the last row wins.
                    var motherBoard = new Motherboard();
                    foreach (var wmiBaseBoard in hct.Get().Cast<ManagementObject>())
                    {
                        motherBoard.Manufacturer = Convert.ToString(wmiBaseBoard, "Manufacturer");
                        motherBoard.Product = Convert.ToString(wmiBaseBoard, "Product");
                        motherBoard.Version = Convert.ToString(wmiBaseBoard, "Version");
                    }

                    using (var bch = new ManagementObjectSearcher(WmiScope, "SELECT * FROM Win32_BIOS"))
                    {
                        foreach (var wmiBios in bch.Get().Cast<ManagementObject>())
                        {
                            motherBoard.BiosDescription = Convert.ToString(wmiBios, "Description");
                            motherBoard.BiosManufacturer = Convert.ToString(wmiBios, "Manufacturer");
                            motherBoard.BiosReleaseDate = Convert.ToString(wmiBios, "ReleaseDate");

                            // convert the value in "ReleaseDate" field to Date format
                            var releaseDate = Convert.ToDateTime(motherBoard.BiosReleaseDate);
                            // Subtracts the current local UTC offset from the converted date, then
                            // calls ToLocalTime and formats with the invariant culture, which
                            // gives MM/dd/yyyy HH:mm:ss text. The offset used is that of the
                            // current moment, not of the release date.
                            motherBoard.BiosReleaseDate = releaseDate.AddTicks(
                                    -TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Ticks
                                 ).ToLocalTime().ToString(CultureInfo.InvariantCulture);

                            motherBoard.BiosVersion = Convert.ToString(wmiBios, "Version");
                            motherBoard.BiosSmbiosBiosVersion = Convert.ToString(wmiBios, "SMBIOSBIOSVersion");
                        }
                    }

                    using (var pch = new ManagementObjectSearcher(WmiScope, "SELECT * FROM Win32_PhysicalMemory"))
                    {
                        foreach (var wmiPhysicalMemory in pch.Get().Cast<ManagementObject>())
                        {
                            motherBoard.RamCapacity = Convert.ToString(wmiPhysicalMemory, "Capacity");
                            // Parsed with the invariant culture; non-numeric text throws out of
                            // the getter before the Add below, leaving the cached list empty so
                            // the next call retries.
                            _totalRam += float.Parse(motherBoard.RamCapacity, CultureInfo.InvariantCulture);
                        }

                    }

                    _motherboardCollection.Add(motherBoard);
                }
                return _motherboardCollection.AsReadOnly();
            }
        }

        /// <summary>
        /// The four volume properties share GetDriveType and, unlike the others, build a new list
        /// on every access.
        /// </summary>
        public ReadOnlyCollection<Volume> UsbVolumes => GetDriveType(2);

        public ReadOnlyCollection<Volume> HddPartitions => GetDriveType(3);

        public ReadOnlyCollection<Volume> OpticalDisks => GetDriveType(5);

        /// <summary>
        /// -1 is the no-filter value: GetDriveType adds a WHERE clause only for values above -1.
        /// </summary>
        public ReadOnlyCollection<Volume> VolumeResources => GetDriveType(-1);                

        /// <summary>
        /// Builds the Win32_Volume query, filtering by DriveType when driveType is 0 or more; e.g.
        /// 3 gives "SELECT * FROM Win32_Volume WHERE DriveType=3", and any negative value returns
        /// all volumes. The number is formatted with the invariant culture so the query text is the
        /// same on every locale.
        /// </summary>
        private static ReadOnlyCollection<Volume> GetDriveType(int driveType)
        {
            var query = "SELECT * FROM Win32_Volume";
            if (driveType > -1)
            {
                query += " WHERE DriveType=" + driveType.ToString(CultureInfo.InvariantCulture);
            }
            var outCollection = new List<Volume>();
            using (var ldk = new ManagementObjectSearcher(WmiScope, query))
            {
                foreach (var wmiDisk in ldk.Get().Cast<ManagementObject>())
                {
                    var disk = new Volume(wmiDisk);
                    outCollection.Add(disk);
                }
            }

            return outCollection.AsReadOnly();
        }

        public ReadOnlyCollection<Printer> Printers
        {
            get
            {
                if ((_printerCollection != null) && (_printerCollection.Count != 0))
                {
                    return _printerCollection.AsReadOnly();
                }

                _printerCollection = new List<Printer>();
                using (var collection = new ManagementObjectSearcher(WmiScope, "SELECT * FROM Win32_Printer"))
                {
                    foreach (var wmiPrinter in collection.Get().Cast<ManagementObject>())
                    {
                        var printer = new Printer(wmiPrinter);
                        _printerCollection.Add(printer);
                    }
                }

                return _printerCollection.AsReadOnly();
            }
        }
    }
}
