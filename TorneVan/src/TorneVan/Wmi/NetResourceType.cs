namespace TorneVan.Wmi
{
    /// <summary>
    /// The ResourceType values of Win32_NetworkConnection.
    /// </summary>
    public enum NetResourceType
    {
        Unknown,
        Any,
        Disk,
        Print
    }
}
