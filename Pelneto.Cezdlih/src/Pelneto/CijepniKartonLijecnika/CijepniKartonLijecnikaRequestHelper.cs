/*
 * Builds the request objects for the UpitOCijepnimKartonimaIzabranogLijecnika call, stamping each
 * request header with the message ID and a send time.
 */
using Pelneto.CijepniKartonLijecnika.CijepniKartonLijecnikaServiceReference;
using System;

namespace Pelneto.CijepniKartonLijecnika
{
    public static class CijepniKartonLijecnikaRequestHelper
    {
        public static ZaglavljeZahtjevType CreateZaglavljeZahtjevType(string porukaID, DateTime vrijemeSlanja)
        {
            return new ZaglavljeZahtjevType { PorukaID = porukaID, VrijemeSlanja = vrijemeSlanja };
        }

        /// <summary>
        /// The header time comes from DateTime.Now when the request is built, so it is local time,
        /// not UTC. In the client this happens before the cancellation check and the send.
        /// </summary>
        public static UpitOCijepnimKartonimaIzabranogLijecnikaUpitOCijepnimKartonimaIzabranogLijecnikaRequest CreateCijepniKartonLijecnikaRequest(string porukaID,
                                                                                                                                                  string sifraLijecnika,
                                                                                                                                                  int sifraVrsteCjepivo)
        {
            return new UpitOCijepnimKartonimaIzabranogLijecnikaUpitOCijepnimKartonimaIzabranogLijecnikaRequest
            {
                identifikatorZahtjev = CreateZaglavljeZahtjevType(porukaID, DateTime.Now),
                SifraLijecnika = sifraLijecnika, SifraVrsteCjepivo = sifraVrsteCjepivo
            };
        }
    }
}
