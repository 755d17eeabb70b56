using Pelneto.Core;

namespace JalroNex.CytaviaStore;

using System.Threading.Tasks;
using Pelneto.FailureHandling;
using Pelneto.Hash;

/// <summary>
/// Omogućava pristup web servisu za updejt
/// </summary>
public interface ICytaviaStoreProxy {

    /// <summary>
    /// Verzija komandnog protokola 
    /// npr. 1.3 za C#
    ///      2.4 za ML
    ///      12 za Java
    ///      21 za Go
    /// </summary>
    string ProtocolVersion { get; }

    /// <summary>
    /// Identifikator programa
    /// </summary>
    string ProjectName { get; }

    /// <summary>
    /// NE PREPORUČAVA SE! identifikacija uR programa
    /// u budućnosti se možda više neće koristiti
    /// </summary>
    HashType MyHashType { get; }

    /// <summary>
    /// Naziv sa kojim smo Obeleženi na CytaviaStore-u
    /// </summary>
    string PackageFileName { get; }

    /// <summary>
    /// Da li se insaliramo ili update-ujemo
    /// </summary>
    CytaviaUpdateType InstallMethod { get; }

    /// <summary>
    /// Lokalni instalacioni folder
    /// </summary>
    string InstallFolder { get; }

    /// <summary>
    /// Asknhroni poziv koji daje informacije o spakovanom paketu za update
    /// </summary>
    /// <param name="localVersion">verzija koju treba updejtovati</param>
    /// <param name="deployTechnology">tehnologija pokaretanja programa X64...</param>
    /// <returns>informacije o archive file-u za download</returns>
    Task<Result<IPackageDetails>> GetPacketDetailsAsync(string localVersion, DeployTechnology deployTechnology);

    /// <summary>
    /// Simple async pattern za preuzimanje fajla 
    /// https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/task-asynchronous-programming-model
    ///
    /// </summary>
    /// <param name="packageUpdateData">informacije o archive file-u za download</param>
    /// <returns>exitcode iz liste</returns>
    Task<CytaviaExitStatus> DownloadAsync(IPackageDetails packageUpdateData);

    /// <summary>
    /// Da li preuzeti fajl odgovara?
    /// </summary>
    /// <param name="downloadedFileName">Lokalni file</param>
    /// <param name="expectedSize">Očekivana veličina</param>
    /// <param name="hashes">očekivani hes kodovi</param>
    /// <returns>zero ili error exit code</returns>
    CytaviaExitStatus CheckDownoloadedFile(string downloadedFileName, long expectedSize, System.Collections.Generic.Dictionary<HashType, string> hashes);

    /// <summary>
    /// Informacija serveru da je update uspešno gotov
    /// </summary>
    /// <param name="fromVersion">stara verzija</param>
    /// <param name="newVersion">nova verzija n</param>
    /// <param name="deployTechnology">tehnologija</param>
    /// <returns>poruka ok ili ljuti se</returns>

    Task<Result<string>> PostInstallOkAsync(string fromVersion, string newVersion, DeployTechnology deployTechnology);


}
