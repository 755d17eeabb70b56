namespace Pelneto.Core
{
    /// <summary>
    /// Whether an update installs next to the old version or replaces it in place.
    /// </summary>
    public enum CytaviaUpdateType
    {
        None,        
        SideBySide,
        InPlace,

        // JalroNex (024) names: a new version folder beside the old ones, or the program folder
        // itself; an unknown program gives None.
        f = SideBySide,
        PelnetoFolder = SideBySide,
        MultipleExe = SideBySide,
        fv = InPlace,
        PelnetoSubFolder = InPlace,
        SingleExe = InPlace,
        InvalidDeployTechnology = None
    }
}
