using Pelneto.Core;

namespace JalroNex.CytaviaStore;

using System;

/// <summary>
/// None is 0, so a missing or unparsed content value reads as None rather than full or diff.
/// </summary>
public enum PackageContent {
    None = 0, full, diff
}

/// <summary>
/// Details of one downloadable package; FileName, Size and Sha512 are what the downloaded file is
/// checked against.
/// </summary>
public interface IPackageDetails : ICytaviaStoreResult {
    /// <summary>
    /// Fajl koji se downlaoduje
    /// </summary>
    string FileName { get; }

    /// <summary>
    /// Nova verzija koja će posle DownloadovanjenMPrograma biti verzija na klijentu
    /// formatirana u ustaljeni format ProgramCalVers  yy.mm.pp.bbb
    /// </summary>
    string NewVersion { get; }

    /// <summary>
    /// Expected size of the downloaded package; being an int, it caps at about 2 GB even though the
    /// check method takes a long.
    /// </summary>
    int Size { get; }

    /// <summary>
    /// Datum arhive koji se koristi za određivanje koji paket biti odabran za updejt
    /// ako imamo više paketa za jednu verziju
    /// </summary>
    DateTimeOffset FileTs { get; }

    /// <summary>
    /// Sha512  hash of a .7z
    /// </summary>
    string Sha512 { get; }

    /// <summary>
    /// Primenjiva je ako se desi da je u pitanju Packeg diff. 
    /// <remarks>
    /// Ovo treba da postoji u slučajuq PackageContent == DIFF
    /// </remarks>
    /// </summary>
    string DiffVersion { get; }
    /// <summary>
    /// When this is diff, DiffVersion names the base version the package applies to.
    /// </summary>
    PackageContent PackageContent { get; }

    /// <summary>
    /// Returns the narrower package type so callers need no cast after parsing.
    /// </summary>
    IPackageDetails Parse(string jsonGetVersionResult);

}
