using Microsoft.Win32;

namespace TorneVan
{
    /// <summary>
    /// Reads single values from the Windows registry.
    /// </summary>
    public static class RegistryWrapper
    {
        /// <summary>
        /// Value of name under HKEY_LOCAL_MACHINE\subKey as text (a DWORD such as UBR gives its
        /// decimal number); null when the key or the value does not exist.
        /// </summary>
        public static string GetHKLMvalue(string subKey, string name)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(subKey))
            {
                return key?.GetValue(name)?.ToString();
            }
        }
    }
}
