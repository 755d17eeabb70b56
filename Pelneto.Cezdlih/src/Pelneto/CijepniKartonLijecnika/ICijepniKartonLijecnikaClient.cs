/*
 * Declares one async query keyed by porukaID, sifraLijecnika and the int sifraVrsteCjepivo, which
 * returns a Result-wrapped CijepniKartonLijecnikaResponseDTO.
 */
using System.Threading.Tasks;
using Pelneto.FailureHandling;

namespace Pelneto.CijepniKartonLijecnika;

public interface ICijepniKartonLijecnikaClient
{
    Task<Result<CijepniKartonLijecnikaResponseDTO>> UpitOCijepnimKartonimaIzabranogLijecnikaAsync(
        string porukaID,
        string sifraLijecnika,
        int sifraVrsteCjepivo,
        bool logXml = true);
}
