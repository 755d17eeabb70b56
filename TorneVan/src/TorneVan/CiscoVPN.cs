using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using Pelneto.CezihSupport;
using TorneVan.Wmi;

namespace TorneVan
{
    /// <summary>
    /// The Cisco VPN programs that link a workstation to CEZIH: the older Cisco VPN Client and
    /// Cisco AnyConnect. Each has an install folder with its GUI, a Windows service and a virtual
    /// network adapter that is enabled while the link is up. Any other CezihVpn value is "not
    /// installed".
    /// </summary>
    public static class CiscoVPN
    {
        private sealed class VpnProgram
        {
            public string Folder;
            public string GuiExe;
            public string ServiceName;
            public string AdapterDescription;
        }

        private static VpnProgram GetProgram(CezihVpn vpnType)
        {
            switch (vpnType)
            {
                case CezihVpn.CiscoVPN:
                    return new VpnProgram { Folder = @"Cisco Systems\VPN Client", GuiExe = "ipsecdialer.exe", ServiceName = "CVPND", AdapterDescription = "Cisco Systems VPN Adapter" };
                case CezihVpn.AnyConnect:
                    return new VpnProgram { Folder = @"Cisco\Cisco AnyConnect Secure Mobility Client", GuiExe = "vpnui.exe", ServiceName = "vpnagent", AdapterDescription = "Cisco AnyConnect" };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Folder that holds the VPN's GUI, looked up in both Program Files folders; empty when the
        /// VPN is not installed.
        /// </summary>
        public static string GetInstallPath(CezihVpn vpnType)
        {
            var program = GetProgram(vpnType);
            if (program == null)
            {
                return string.Empty;
            }
            foreach (var programFiles in new[] { Environment.GetEnvironmentVariable("ProgramFiles(x86)"), Environment.GetEnvironmentVariable("ProgramFiles") })
            {
                if (string.IsNullOrWhiteSpace(programFiles))
                {
                    continue;
                }
                var folder = Path.Combine(programFiles, program.Folder);
                if (File.Exists(Path.Combine(folder, program.GuiExe)))
                {
                    return folder;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// True while the VPN's network adapter is enabled.
        /// </summary>
        public static bool IsConnected(CezihVpn vpnType)
        {
            var program = GetProgram(vpnType);
            return program != null && new WmiManager().IsNetworkResourceConnected(program.AdapterDescription);
        }

        public static bool IsServiceRunning(CezihVpn vpnType)
        {
            var program = GetProgram(vpnType);
            if (program == null)
            {
                return false;
            }
            try
            {
                using (var service = new ServiceController(program.ServiceName))
                {
                    return service.Status == ServiceControllerStatus.Running;
                }
            }
            catch (Exception)
            {
                // not installed or no access
                return false;
            }
        }

        /// <summary>
        /// Starts the VPN's service and waits up to 30 s for it to run.
        /// </summary>
        public static bool StartService(CezihVpn vpnType)
        {
            var program = GetProgram(vpnType);
            if (program == null)
            {
                return false;
            }
            try
            {
                using (var service = new ServiceController(program.ServiceName))
                {
                    if (service.Status != ServiceControllerStatus.Running)
                    {
                        service.Start();
                        service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsGuiRunning(CezihVpn vpnType)
        {
            var program = GetProgram(vpnType);
            return program != null && Process.GetProcessesByName(Path.GetFileNameWithoutExtension(program.GuiExe)).Length > 0;
        }

        /// <summary>
        /// Starts the VPN's GUI with the given arguments (null for none).
        /// </summary>
        public static bool StartGui(CezihVpn vpnType, string arguments)
        {
            var folder = GetInstallPath(vpnType);
            if (string.IsNullOrWhiteSpace(folder))
            {
                return false;
            }
            try
            {
                Process.Start(Path.Combine(folder, GetProgram(vpnType).GuiExe), arguments ?? string.Empty);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
