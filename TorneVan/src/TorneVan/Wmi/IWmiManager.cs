namespace TorneVan.Wmi
{
    /// <summary>
    /// Base of WmiManager; no caller uses it through this interface.
    /// </summary>
    public interface IWmiManager
    {
    }
}
