namespace Pelneto.Core
{
    /// <summary>
    /// Whether an update installs next to the old version or replaces it in place.
    /// </summary>
    public enum CytaviaUpdateType
    {
        None,        
        SideBySide,
        InPlace
    }
}
