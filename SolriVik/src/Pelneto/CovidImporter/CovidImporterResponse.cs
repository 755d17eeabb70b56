/*
 * Greska set to true marks a failed import, and Poruka carries the service or error text.
 */
namespace Pelneto.CovidImporter
{
    public class CovidImporterResponse
    {
        public string ServerId { get; set; }

        public string ClientTs { get; set; }

        public string StationId { get; set; }

        public string UserId { get; set; }

        public bool Greska { get; set; }
        
        public string Poruka { get; set; }
    }
}
