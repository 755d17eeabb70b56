/*
 * Copies one WMI row into string properties, with the persistent flag and resource type parsed
 * into typed values. WmiManager builds it from Win32_NetworkConnection rows, and its adapter
 * checks also build it from Win32_NetworkAdapterConfiguration rows, where only Description is
 * compared.
 */
using System;
using System.Management;

namespace TorneVan.Wmi
{
    /// <summary>
    /// Provides access to the Win32_NetworkConnection WMI class.
    /// </summary>
    public class NetworkResource
    {
        public string Name { get; set; }

        public string FullName { get; set; }

        public string RemoteName { get; set; }

        public string Description { get; set; }

        public string UserName { get; set; }

        public string LocalName { get; set; }

        public string Status { get; set; }

        public string ConnectionType { get; set; }

        public string ConnectionState { get; set; }

        public bool Persistent { get; set; }

        public NetResourceType ResourceType { get; set; }

        public NetworkResource(ManagementObject wmiResource)
        {
            Name = Convert.ToString(wmiResource, "Name");
            // FullName is read from the RemotePath property, not from a property of the same name.
            FullName = Convert.ToString(wmiResource, "RemotePath");
            RemoteName = Convert.ToString(wmiResource, "RemoteName");
            Description = Convert.ToString(wmiResource, "Description");
            UserName = Convert.ToString(wmiResource, "UserName");
            LocalName = Convert.ToString(wmiResource, "LocalName");
            Status = Convert.ToString(wmiResource, "Status");
            ConnectionType = Convert.ToString(wmiResource, "ConnectionType");
            ConnectionState = Convert.ToString(wmiResource, "ConnectionState");

            // Case-insensitive through upper-casing: "True" or "TRUE" give true, any other text
            // gives false.
            Persistent = Convert.ToString(wmiResource, "Persistent").ToUpperInvariant() == "TRUE";

            var resourceType = Convert.ToString(wmiResource, "ResourceType");
            try
            {
                // Matches enum names ignoring case, and Enum.Parse also accepts numeric text; text
                // it rejects throws and is mapped to Unknown below.
                ResourceType = (NetResourceType)Enum.Parse(
                        typeof(NetResourceType),
                        resourceType,
                        true
                        );
            }
            catch
            {
                ResourceType = NetResourceType.Unknown;
            }
        }
    }
}
