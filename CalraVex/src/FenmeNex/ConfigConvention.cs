/*
 * Shared defaults: relative folder names for logs and licenses, and a config wait timeout.
 */
namespace FenmeNex
{
    public static class ConfigConvention
    {
        public const string DefaultIkLogFolder = "logs";
        public const string DefaultLicenseFolder = "license";
        public const int DefaultConfigWaitTimeout = 10000;
    }
}
