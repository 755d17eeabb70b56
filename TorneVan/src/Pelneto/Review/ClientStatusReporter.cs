/*
 * Collects a snapshot of this machine's operating system, processors, disks, printers, network
 * resources and network adapters, each as a list with one string dictionary per item. The
 * WMI-backed getters accept an optional WmiManager and create their own when none is passed.
 * GetStatus creates one manager, shares it across the windows, cpu, disk and printer getters, and
 * adds adapter data read through System.Net.NetworkInformation, under five fixed keys. Each WMI
 * getter logs an exception and returns the dictionaries gathered up to that point, so a failure
 * yields a partial or empty list rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using TorneVan.Wmi;
using Pelneto.Log;

namespace Pelneto.Review
{
    /// <summary>
    /// WMI based info usable to compose client status report.
    /// </summary>
	public class ClientStatusReporter : IClientStatusReporter
	{
        /// <summary>
        /// Receives logged exceptions from every getter; the class keeps no other state between
        /// calls.
        /// </summary>
        private readonly ILogger _logger;

        public ClientStatusReporter(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns network related data e.g. ip, dns and gateway.
        /// </summary>
        /// <returns></returns>
        public List<Dictionary<string, string>> GetNetworkData()
        {
            // One dictionary per adapter, keyed Name, Type, Status, IPv4, Gw and Dns, where each
            // address field is a comma-separated list of IPv4 addresses.
            var resultList = new List<Dictionary<string, string>>();

            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                // Loopback adapters are skipped; adapters that are down are still reported along
                // with their status.
                if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                IPInterfaceProperties properties = networkInterface.GetIPProperties();

                var listOfIpV4 = new List<string>();
                // Unicast addresses are read under their own try, so a failure leaves IPv4 empty
                // while gateway, DNS and the adapter entry are still reported.
                try
                {
                    foreach (UnicastIPAddressInformation ip in properties.UnicastAddresses)
                    {
                        // Only IPv4 addresses are kept, so an adapter with only IPv6 addresses
                        // gets an empty IPv4 value.
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            listOfIpV4.Add(ip.Address.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger.LogException("ClientStatusReporter.GetNetworkData UnicastAddresses", e);
                }
                // string.Join over an empty list gives an empty string, never null.
                string ipv4 = string.Join(", ", listOfIpV4);

                var listOfGw = new List<string>();
                // Gateways get the same separate guard, so a failure here only empties Gw.
                try
                {
                    foreach (GatewayIPAddressInformation gw in properties.GatewayAddresses)
                    {
                        if (gw.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            listOfGw.Add(gw.Address.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger.LogException("ClientStatusReporter.GetNetworkData GatewayAddresses", e);
                }
                string gw4 = string.Join(", ", listOfGw);

                var listOfDns = new List<string>();
                // DNS enumeration has no try, so an exception here leaves the method and, through
                // GetStatus, the whole status call.
                foreach (IPAddress dnsServerIp in properties.DnsAddresses)
                {
                    if (dnsServerIp.AddressFamily == AddressFamily.InterNetwork)
                    {
                        listOfDns.Add(dnsServerIp.ToString());
                    }
                }
                string dns = string.Join(", ", listOfDns);

                var dictionary = new Dictionary<string, string>
                {
                    { "Name", networkInterface.Name },
                    { "Type", networkInterface.NetworkInterfaceType.ToString() },
                    { "Status", networkInterface.OperationalStatus.ToString() },
                    { "IPv4", ipv4 },
                    { "Gw", gw4 },
                    { "Dns", dns }
                };
                resultList.Add(dictionary);
            }

            return resultList;
        }

        /// <summary>
        /// Returns status of all components.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, List<Dictionary<string, string>>> GetStatus()
        {
            // One manager is shared by the four WMI getters instead of each creating its own.
            var wmi = new WmiManager();
            // These five keys are the section names of the result; GetNetData output is not
            // included.
            return new Dictionary<string, List<Dictionary<string, string>>>
            {
                { "windows", GetWinData(wmi) },
                { "cpu", GetCpuData(wmi) },
                { "disk", GetDiskData(wmi) },
                { "printer", GetPrinterData(wmi) },
                { "network", GetNetworkData() }
            };
        }

        /// <summary>
        /// Returns Windows Os memory related data.
        /// </summary>
        /// <returns></returns>
        public List<Dictionary<string, string>> GetWinData(WmiManager wmi = null)
        {
            // Defaulting lets the method be called on its own as well as from GetStatus with a
            // shared manager.
            if (wmi == null)
            {
                wmi = new WmiManager();
            }

            var resultList = new List<Dictionary<string, string>>();
            // An exception while enumerating is logged, and the dictionaries built before it are
            // still returned.
            try
            {
                var ws = wmi.Windows;
                foreach (var windowsOs in ws)
                {
                    // CytaviaReview reads FreeMem, TotalMem, LastBootTime, RegisteredUser,
                    // CountryCode, Caption and InstallDate by these exact names and throws if one
                    // is missing.
                    var dictinary = new Dictionary<string, string>
                    {
                        { "Caption", windowsOs.Caption },
                        { "Version", windowsOs.Version },
                        { "SerialNumber", windowsOs.SerialNumber },
                        { "FreeMem", windowsOs.FreePhysicalMemory },
                        { "TotalMem", windowsOs.TotalVisibleMemorySize },
                        { "LastBootTime", windowsOs.LastBootTime },
                        { "RegisteredUser", windowsOs.RegisteredUser },
                        { "CountryCode", windowsOs.CountryCode },
                        { "CurrentTimeZone", windowsOs.CurrentTimeZone },
                        { "WindowsDirectory", windowsOs.WindowsDirectory },
                        { "InstallDate", windowsOs.InstallDate }
                    };
                    resultList.Add(dictinary);
                }
            }
            catch (Exception e)
            {
                _logger.LogException("ClientStatusReporter.GetWinData", e);
            }

            return resultList;
        }

        /// <summary>
        /// Returns cpu related data.
        /// </summary>
        /// <returns></returns>
        public List<Dictionary<string, string>> GetCpuData(WmiManager wmi = null)
        {
            // Same defaulting and partial-result handling as GetWinData.
            if (wmi == null)
            {
                wmi = new WmiManager();
            }

            var resultList = new List<Dictionary<string, string>>();
            try
            {
                var cpus = wmi.Cpus;
                foreach (var cpu in cpus)
                {
                    var dictinary = new Dictionary<string, string>
                    {
                        { "Architecture", cpu.Architecture },
                        { "Manufacturer", cpu.Manufacturer },
                        { "Cores", cpu.Cores.ToString(CultureInfo.InvariantCulture) },
                        { "Description", cpu.Description },
                        { "Name", cpu.Name }
                    };
                    resultList.Add(dictinary);
                }
            }
            catch (Exception e)
            {
                _logger.LogException("ClientStatusReporter.GetCpuData", e);
            }

            return resultList;
        }

        /// <summary>
        /// Returns disk related data e.g. total size, free size.
        /// </summary>
        /// <returns></returns>
        public List<Dictionary<string, string>> GetDiskData(WmiManager wmi = null)
        {
            // Same defaulting and partial-result handling as GetWinData.
            if (wmi == null)
            {
                wmi = new WmiManager();
            }

            var resultList = new List<Dictionary<string, string>>();
            try
            {
                var ld = wmi.LogicalDisks;
                foreach (var logicalDisk in ld)
                {
                    var dictinary = new Dictionary<string, string>
                    {
                        { "Name", logicalDisk.Name },
                        { "Size", logicalDisk.Size.ToString(CultureInfo.InvariantCulture) },
                        { "FreeSpace", logicalDisk.FreeSpace.ToString(CultureInfo.InvariantCulture) },
                        { "VolumeName", logicalDisk.VolumeName },
                        { "FileSystem", logicalDisk.FileSystem },
                        { "VolumeSerialNumber", logicalDisk.VolumeSerialNumber },
                        { "DriveType", logicalDisk.DriveType }
                    };
                    resultList.Add(dictinary);
                }
            }
            catch (Exception e)
            {
                _logger.LogException("ClientStatusReporter.GetDiskData", e);
            }

            return resultList;
        }

        /// <summary>
        /// Returns logical and computer network related data.
        /// </summary>
        /// <returns></returns>
        public List<Dictionary<string, string>> GetNetData(WmiManager wmi = null)
        {
            // Unlike the other WMI getters, this one is not called from GetStatus, so callers must
            // request it directly.
            if (wmi == null)
            {
                wmi = new WmiManager();
            }

            var resultList = new List<Dictionary<string, string>>();
            try
            {
                var networkResources = wmi.NetworkResources;
                foreach (var networkResource in networkResources)
                {
                    // Four fields per mapped network resource; adapter addresses come only from
                    // GetNetworkData.
                    var dictinary = new Dictionary<string, string>
                    {
                        { "Name", networkResource.Name },
                        { "ConnectionState", networkResource.ConnectionState },
                        { "ConnectionType", networkResource.ConnectionType },
                        { "Status", networkResource.Status }
                    };
                    resultList.Add(dictinary);
                }
            }
            catch (Exception e)
            {
                _logger.LogException("ClientStatusReporter.GetNetData", e);
            }

            return resultList;
        }

        /// <summary>
        /// Returns printer related data.
        /// </summary>
        /// <returns></returns>
        public List<Dictionary<string, string>> GetPrinterData(WmiManager wmi = null)
        {
            // Same defaulting and partial-result handling as GetWinData.
            if (wmi == null)
            {
                wmi = new WmiManager();
            }

            var resultList = new List<Dictionary<string, string>>();

            try
            {
                var printers = wmi.Printers;
                foreach (var printer in printers)
                {
                    // Printer fields are passed through as the strings WmiManager supplies,
                    // without conversion.
                    var dictinary = new Dictionary<string, string>
                    {
                        { "Name", printer.Name },
                        { "Local", printer.Local },
                        { "Default", printer.Default },
                        { "WorkOffline", printer.WorkOffline },
                        { "SpoolEnabled", printer.SpoolEnabled },
                        { "PrinterState", printer.PrinterState }
                    };
                    resultList.Add(dictinary);
                }
            }
            catch (Exception e)
            {
                _logger.LogException("ClientStatusReporter.GetPrinterData", e);
            }

            return resultList;
        }

    }
}
