/*
 * Declares one async import call that takes an ImporterRequestDTO and returns a Result-wrapped
 * ImporterResponseDTO.
 */
using System.Threading.Tasks;
using Pelneto.FailureHandling;

namespace Pelneto.CovidImporter;

public interface ICovidImporterClient
{
    Task<Result<ImporterResponseDTO>> ImportTestaAsync(
        ImporterRequestDTO importerRequestDTO,
        bool logXml = true);
}
