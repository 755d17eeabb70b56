// Vezni metapodaci

internal static class CytaviaVersion
{
    /// <summary>
    /// Version, InformationalVersion and Semver share the same base number; Semver also appends
    /// branch and commit metadata after the "+".
    /// </summary>
    internal const string Version = "25.02.03";
    internal const string InformationalVersion = "25.02.03";
    internal const string Semver = "25.02.03+Branch.main.Sha.e6258b0a7fc2b490f48d688896b41c901a739e25";
}

namespace Pelneto.AkdSHCard
{
    /// <summary>
    /// Izlazni kodovi funkcije AcquireContext.
    /// </summary>
    public enum AcquireContextResult : int
    {
        /// <summary>
        /// Operacija uspješna.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Neispravan ulazni parametar.
        /// </summary>
        InvalidContextParameter = -2,

        /// <summary>
        /// Ne mogu pristupiti ACD servisu.
        /// </summary>
        AkdSHCardNotAvailable = -3,

        /// <summary>
        /// Timeout dok je čekao interni mutex.
        /// </summary>
        MutexTimeout = -4,

        /// <summary>
        /// Greška pri zaključavanju internog monteksa.
        /// </summary>
        MutexFailure = -5,

        /// <summary>
        /// Nedovoljno memorije.
        /// </summary>
        NotEnoughMemory = -6,

        /// <summary>
        /// Vratio ga OS
        /// </summary>
        WindowsAPIFailure = -7,

        /// <summary>
        /// Smartcard čitač nije u bazi od AKD.SHCard.
        /// </summary>
        UnknownSmartcardReader = -8,

        /// <summary>
        /// Nepoznata greška.
        /// </summary>
        UnknownError = -9,
    }

    /// <summary>
    /// Izlazni kodovi funkcije AcquireDisconnectedContext.
    /// </summary>
    public enum AcquireDisconnectedContextResult : int
    {
        success = Success, // ispred Success da Enum.ToString() vraća "Success"

        /// <summary>
        /// Operacija uspješna.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Neispravan ulazni parametar.
        /// </summary>
        InvalidContextParameter = -2,

        /// <summary>
        /// Timeout dok je čekao interni mutex.
        /// </summary>
        MutexTimeout = -3,

        /// <summary>
        /// Greška pri zaključavanju internog monteksa.
        /// </summary>
        MutexFailure = -4,

        /// <summary>
        /// Nedovoljno memorije.
        /// </summary>
        NotEnoughMemory = -5,

        /// <summary>
        /// Nepoznata greška.
        /// </summary>
        UnknownError = -6,

        /// <summary>
        /// Čitač nije dostupan (ponovi).
        /// </summary>
        readerNotAvailable = -7,

        /// <summary>
        /// AKD.SHCard cardlet nije dostupan (ponovi).
        /// </summary>
        akdShCardletNotAvailable = -8
    }
}
