/*
 * Immutable carrier for one test record passed to CovidImporterClient.ImportTestaAsync, which
 * copies every property onto the service's Test type.
 */
using System;

namespace Pelneto.CovidImporter
{
    public class ImporterRequestDTO
    {
        public string SifZdrUstanove { get; }
        public DateTime VrijemeTesta { get; }
        public DateTime DatumRezultata { get; }
        public int RezultatTesta { get; }
        public int VrstaTesta { get; }
        public int TestId { get; }
        public string DrzavaPrebivalista { get; }
        public string Mbo { get; }
        public string Oib { get; }
        public string Ime { get; }
        public string Prezime { get; }
        public DateTime DatRodjenja { get; }
        public string OznakaTesta { get; }

        /// <summary>
        /// The six leading arguments are required and the person fields are optional.
        /// DrzavaPrebivalista defaults to "HRV", the other strings to empty, and DatRodjenja to
        /// default(DateTime), which equals DateTime.MinValue. Nothing is validated, so null can
        /// still be passed explicitly.
        /// </summary>
        public ImporterRequestDTO(string sifZdrUstanove,
                                  DateTime vrijemeTesta,
                                  DateTime datumRezultata,
                                  int rezultatTesta,
                                  int vrstaTesta,
                                  int testId,
                                  string drzavaPrebivalista = "HRV",
                                  string mbo = "",
                                  string oib = "",
                                  string ime = "",
                                  string prezime = "",
                                  DateTime datRodjenja = default,
                                  string oznakaTesta = "")
        {
            DatumRezultata = datumRezultata;
            VrijemeTesta = vrijemeTesta;
            SifZdrUstanove = sifZdrUstanove;
            DatRodjenja = datRodjenja;
            DrzavaPrebivalista = drzavaPrebivalista;
            Ime = ime;
            Mbo = mbo;
            Oib = oib;
            Prezime = prezime;
            OznakaTesta = oznakaTesta;
            RezultatTesta = rezultatTesta;
            TestId = testId;
            VrstaTesta = vrstaTesta;
        }
    }
}
