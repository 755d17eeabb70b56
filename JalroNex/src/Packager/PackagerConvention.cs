namespace JalroNex.Packager;

/// <summary>
/// Služi za dogovor tehničkih parametara za razmenu 
/// pakete i updejt
/// </summary>
public static class PackagerConvention
{
    /// <summary>
    /// Extension for temporary files, kept apart from finished packages so a partly written file is
    /// not taken for a package.
    /// </summary>
    public const string TmpFileExtensionDefault = ".z1";

    public const string DefaultExtension = "apf";

    /// <summary>
    /// These strings match the PackageContent enum names, so the service and the client must spell
    /// them the same way.
    /// </summary>
    public const string DiffPackageContent = "diff";
    public const string FullPackageContent = "full";

    // početak CytaviaStorage fajla
    public const string EntIkStorageFilePattern = "*APLIK_*";

    // dogovor za configuracioni fajl na klijentu
    public const string LocalConfigFilename = "local_config.ini";

    /// <summary>
    /// Fixed messages for an empty or unparseable service answer, so callers can tell the two
    /// failures apart.
    /// </summary>
    public const string CytaviaStoreEmptyAnswer = "CytaviaStore ne odgovora";
    public const string CytaviaStoreInvalidAnswer = "CytaviaStore neispravan odgovor";
}
