namespace Pelneto.Core
{
    /// <summary>
    /// Whether an update installs next to the old version or replaces it in place.
    /// Synonyms used by JalroNex/SyreLia share these values (SideBySide = new version in a
    /// version-numbered subfolder, InPlace = exe directly in the program folder) and are ordered so
    /// that Enum.ToString() still returns the original name.
    /// </summary>
    public enum CytaviaUpdateType
    {
        None,        
        InvalidDeployTechnology = None,

        MultipleExe = SideBySide,
        PelnetoFolder = SideBySide,
        f = SideBySide,
        SideBySide = 1,
        StorageUpgrade = SideBySide,

        SingleExe = InPlace,
        InPlace = 2,
        PelnetoSubFolder = InPlace,
        fv = InPlace,
        EL = InPlace
    }
}
