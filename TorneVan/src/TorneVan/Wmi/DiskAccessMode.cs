namespace TorneVan.Wmi
{
    /// <summary>
    /// The Access codes of Win32_LogicalDisk and Win32_Volume.
    /// </summary>
    public enum DiskAccessMode
    {
        Unknown = 0,
        Readable = 1,
        Writeable = 2,
        ReadWrite = 3,
        WriteOnce = 4
    }
}
