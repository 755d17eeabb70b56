using System.Management;

namespace TorneVan.Wmi
{
    /// <summary>
    /// Reads WMI properties into plain values. Inside TorneVan.Wmi it stands in for
    /// System.Convert. A property the class does not have throws ManagementException; a property
    /// without a value gives the default.
    /// </summary>
    public static class Convert
    {
        public static string ToString(ManagementBaseObject mo, string property, string dflt = "")
        {
            var value = mo[property];
            return value == null ? dflt : value.ToString();
        }

        public static bool ToBool(ManagementBaseObject mo, string property)
        {
            var value = mo[property];
            return value != null && System.Convert.ToBoolean(value);
        }

        public static int ToInt32(ManagementBaseObject mo, string property)
        {
            var value = mo[property];
            return value == null ? 0 : System.Convert.ToInt32(value);
        }

        public static double ToDouble(ManagementBaseObject mo, string property)
        {
            var value = mo[property];
            return value == null ? 0 : System.Convert.ToDouble(value);
        }

        /// <summary>
        /// A CIM datetime such as "20240101120000.000000+060" as local time.
        /// </summary>
        public static System.DateTime ToDateTime(string cimDateTime)
        {
            return ManagementDateTimeConverter.ToDateTime(cimDateTime);
        }
    }
}
