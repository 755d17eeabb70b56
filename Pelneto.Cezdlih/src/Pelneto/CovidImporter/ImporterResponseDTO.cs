/*
 * Immutable pair holding the service's Greska flag and Poruka text from one import call.
 */
namespace Pelneto.CovidImporter
{
    public class ImporterResponseDTO
    {
        public bool Greska { get; }
        public string Poruka { get; }
        public ImporterResponseDTO(bool greska, string poruka)
        {
            Greska = greska;
            Poruka = poruka;
        }
    }
}
