/*
 * Copies one Win32_Printer row into string properties, passing an empty string as the default for
 * every read. No value is converted, so flags such as Default, Local, Shared and WorkOffline stay
 * as text and callers compare strings rather than booleans.
 */
using System;
using System.Management;

namespace TorneVan.Wmi
{
    /// <summary>
    /// Provides access to the Win32_Printer WMI class.
    /// </summary>
    public class Printer
    {
        public string Name { get; set; }

        public string Caption { get; set; }

        public string Comment { get; set; }

        public string Default { get; set; }

        public string DeviceID { get; set; }

        /// <summary>
        /// Horizontal and vertical resolution are kept as two separate raw strings, neither parsed
        /// nor combined.
        /// </summary>
        public string HorizontalResolution { get; set; }

        public string VerticalResolution { get; set; }

        public string Local { get; set; }

        public string Shared { get; set; }

        public string ShareName { get; set; }

        public string ServerName { get; set; }

        public string Network { get; set; }

        public string PortName { get; set; }

        /// <summary>
        /// PrinterState and PrinterStatus are two distinct WMI properties, each stored as raw text
        /// with no mapping to names.
        /// </summary>
        public string PrinterState { get; set; }

        public string PrinterStatus { get; set; }

        public string PrintProcessor { get; set; }

        public string PrintJobDataType { get; set; }

        public string SpoolEnabled { get; set; }

        public string WorkOffline { get; set; }

        /// <summary>
        /// Status and StatusInfo are likewise stored as unmapped text.
        /// </summary>
        public string Status { get; set; }

        public string StatusInfo { get; set; }

        /// <summary>
        /// Reads all 21 properties in declaration order with no parsing or cross-checks, so the
        /// object mirrors the raw row.
        /// </summary>
        public Printer(ManagementObject wmiPrinter)
        {
            // Passed as the default to every read below; HardDrive and WindowsOs pass "Unknown"
            // instead, while this class uses an empty string.
            const string dFlt = "";
            Name = Convert.ToString(wmiPrinter, "Name", dFlt);
            Caption = Convert.ToString(wmiPrinter, "Caption", dFlt);
            Comment = Convert.ToString(wmiPrinter, "Comment", dFlt);
            Default = Convert.ToString(wmiPrinter, "Default", dFlt);
            DeviceID = Convert.ToString(wmiPrinter, "DeviceID", dFlt);
            HorizontalResolution = Convert.ToString(wmiPrinter, "HorizontalResolution", dFlt);
            VerticalResolution = Convert.ToString(wmiPrinter, "VerticalResolution", dFlt);
            Local = Convert.ToString(wmiPrinter, "Local", dFlt);
            Shared = Convert.ToString(wmiPrinter, "Shared", dFlt);
            ShareName = Convert.ToString(wmiPrinter, "ShareName", dFlt);
            ServerName = Convert.ToString(wmiPrinter, "ServerName", dFlt);
            Network = Convert.ToString(wmiPrinter, "Network", dFlt);
            PortName = Convert.ToString(wmiPrinter, "PortName", dFlt);
            PrinterState = Convert.ToString(wmiPrinter, "PrinterState", dFlt);
            PrinterStatus = Convert.ToString(wmiPrinter, "PrinterStatus", dFlt);
            PrintProcessor = Convert.ToString(wmiPrinter, "PrintProcessor", dFlt);
            PrintJobDataType = Convert.ToString(wmiPrinter, "PrintJobDataType", dFlt);
            SpoolEnabled = Convert.ToString(wmiPrinter, "SpoolEnabled", dFlt);
            WorkOffline = Convert.ToString(wmiPrinter, "WorkOffline", dFlt);
            Status = Convert.ToString(wmiPrinter, "Status", dFlt);
            StatusInfo = Convert.ToString(wmiPrinter, "StatusInfo", dFlt);
        }
    }
}
