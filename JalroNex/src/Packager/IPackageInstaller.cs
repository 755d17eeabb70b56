using JalroNex.CytaviaStore;
using Pelneto.Core;

namespace JalroNex.Packager;

/// <summary>
/// Install takes the package already downloaded and checked; by default the package file is deleted
/// only after a successful install.
/// </summary>
public interface IPackageInstaller:IPackageInstallerBase
{
    /// <summary>
    /// Public interface za inicijalnu instalaciju programa.
    /// azurira i arhivira insataliran program.
    /// </summary>
    /// <param name="packageFileName">file from Cytavia Store</param>
    /// <param name="packageUpdateData">informacije o paketu, sa novom verzijom</param>
    /// <param name="deletePackageFileOnSuccess">se gubi posle uspešne instalacije</param>
    /// <returns>Kod posle nije gotovo</returns>
    CytaviaExitStatus Install(string packageFileName, IPackageDetails packageUpdateData, bool deletePackageFileOnSuccess = true);

}

/// <summary>
/// Shared installer steps; PrepareLocalFolder, Archive and CompressFolder must run before the new
/// files overwrite the old installation, otherwise the previous version is lost for rollback.
/// </summary>
public interface IPackageInstallerBase {
    /// <summary>
    /// local folder that stores program
    /// </summary>
    string ProgramFolder { get; }

    /// <summary>
    /// can be hash48 of file
    /// </summary>
    string ProgramName { get; }

    /// <summary>
    /// NE PREPORUČAVA SE! identifikacija uR programa
    /// u budućnosti se možda više neće koristiti
    /// </summary>
    Pelneto.Hash.HashType MyHashType { get;}

    /// <summary>
    /// Da li se insaliramo ili update-ujemo
    /// Neophodno zbog arhivranja
    /// </summary>
    CytaviaUpdateType InstallMethod { get; }

    /// <summary>
    /// Lokalni instalacioni folder
    /// </summary>
    string InstallFolder { get; }
    /// <summary>
    /// Priprema radnu okolinu za update --
    /// Ako vi koristite pakete sa složenom hijerarhijom, možete ovo da redefinišete u neke tipično OOP svrhe
    /// </summary>
    CytaviaExitStatus PrepareLocalFolder();

    /// <summary>
    /// Arhivira datoteku u folder Archive u location exe-a
    /// nakon update-a da bi mogao da obezbedi da se dođe do bile koje ranije verzije programa ponovo.
    /// 
    /// https://www.7-zip.org/ dokumentacija
    /// https://netactive.com.mk/net/SevenZipSharp/Introduction.html
    /// https://www.nuget.org/packages/SevenZipSharp/
    ///     -> šta je Ionic.Zlib u tom paketu
    /// </summary>
    /// <param name="localVersion">Lokalna verzija koja vam treba u nazivu datoteke</param>
    /// <param name="archiveFileName">Ime u koje arhivjete lokalni fajl</param>
    void Archive(string localVersion, string archiveFileName = "");

    /// <summary>
    /// Uz pomoć ovog programa zipuje se program u arhivu
    /// za buduću upotrebu u slučaju Roll-Backa
    /// 
    /// KON:
    /// https://sourceforge.net/p/sevenzipsharp/discussion/478222/thread/fcb19e3c/
    ///       LzmaDLL 16.04 included with SevenZipSharp is slower because C code is slower than C++.
    ///       Settings in SevenZipSharp.cs:
    ///       ---------------------------------------------
    ///       Not Slower than 7z.exe, if you enable removed codes. Here:
    ///
    ///       1. Explicitly setting arguments of SevenZipCompressor.CompressFiles() is slower than using default values.
    ///       2. SevenZipCompressor.TempFolderPath = @"Your temp folder path";
    ///       3. C# file -> SevenZip.su
    ///
    /// KE:
    /// https://sourceforge.net/projects/sevenzipsharp/files/
    ///    LzmaDLL-16.02.zip LzmaDLL-16.02.7z 		->SSE2 and SSE41
    ///    LzmaDLL-16.04-enhanced.zip				-> new x64 1 source url changes
    ///    SevenZipSharp Binary release v.0.64 - Visual Studio 2010.zip
    /// </summary>
    /// <param name="folder">folder koji se zipuje</param>
    /// <param name="archiveName">ime fajla u kom se zipuje</param>
    /// <param name="recurse">da li se rekurzivno</param>
    /// <returns>rezultat kompresije</returns>
    bool CompressFolder(string folder, string archiveName, bool recurse = true);

    /// <summary>
    /// Brišemo sve fajlove arhive do concrete kolicine
    /// </summary>
    void DeleteOldVersions(ProgramCalVers pv, int versionsToKeep);

}
