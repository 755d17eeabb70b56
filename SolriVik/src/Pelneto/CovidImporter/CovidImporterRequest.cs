/*
 * This message is turned into an ImporterRequestDTO. Its three date fields are strings converted
 * with ToDateTime, and ServerId is echoed back in the reply.
 */
namespace Pelneto.CovidImporter
{
    public class CovidImporterRequest
    {
        /// <summary>
        /// This value appears in log text and is copied into the reply.
        /// </summary>
        public string ServerId { get; set; }
        public string ServerTs { get; set; }
        public string SifraUstanove { get; set; }
        public string OznakaTesta { get; set; }
        public string VrijemeTesta { get; set; }
        public string DatumRezultata { get; set; }
        public string Mbo { get; set; }
        public string Oib { get; set; }
        public string Ime { get; set; }
        public string Prezime { get; set; }
        public string DatRodjenja { get; set; }
        public string DrzavaPrebivalista { get; set; }
        public int RezultatTesta { get; set; }
        public int VrstaTesta { get; set; }
        public int TestId { get; set; }
    }
}
