/*
 * Defines the reply to a query about a person's vaccination card. The reply carries the shared
 * header and a numeric status, then the person's details, their allergies, their medicines and a
 * list of card entries. Each CijepniKartonDTO entry ties one vaccination to the institution that
 * gave it, plus lists of illnesses, preparation reactions and reactions. These reuse the settable
 * types from the request file. All properties here are get-only and filled once by constructors.
 * Any list may be null, and the error list defaults to null.
 */
using System.Collections.Generic;

namespace Pelneto.Cezdlih
{
    public class CezdlihResponseUpitOCijepnomKartonuOsobeDTO
    {
        public string PorukaID { get; }
        public System.DateTime VrijemeZaprimanjaZahtjeva { get; }
        public System.DateTime VrijemeSlanja { get; }
        public List<GreskaDTO> Greske { get; }
        public int StatusOdgovora { get; }

        /// <summary>
        /// Only the person block is a single object. The three lists around it allow many
        /// allergies, medicines and card entries per person.
        /// </summary>
        public OsobniPodaciDTO OsobniPodaci { get; }
        public System.Collections.Generic.List<AlergijaDTO> Alergije { get; }
        public System.Collections.Generic.List<PodaciOLijekuDTO> Lijekovi { get; }

        public System.Collections.Generic.List<CijepniKartonDTO> CijepniKartoni { get; }

        public CezdlihResponseUpitOCijepnomKartonuOsobeDTO(
            string porukaID,
            System.DateTime vrijemeZaprimanjaZahtjeva,
            System.DateTime vrijemeSlanja,
            int statusOdgovora,
            OsobniPodaciDTO osobniPodaciDTO,
            System.Collections.Generic.List<AlergijaDTO> alergije,
            System.Collections.Generic.List<PodaciOLijekuDTO> lijekovi,
            System.Collections.Generic.List<CijepniKartonDTO> cijepniKartoni,
            List<GreskaDTO> greske = null)
        {
            PorukaID = porukaID;
            VrijemeZaprimanjaZahtjeva = vrijemeZaprimanjaZahtjeva;
            VrijemeSlanja = vrijemeSlanja;
            StatusOdgovora = statusOdgovora;
            Greske = greske;
            OsobniPodaci = osobniPodaciDTO;
            Alergije = alergije;
            Lijekovi = lijekovi;
            CijepniKartoni = cijepniKartoni;
        }
    }

    public class CijepniKartonDTO
    {
        /// <summary>
        /// OznakaCijepljenja is an int stored as given, and no uniqueness across card entries is
        /// enforced.
        /// </summary>
        public int OznakaCijepljenja { get;}
        public UstanovaDTO Ustanova { get;}
        public CijepljenjeDTO Cijepljenje { get;}
        public System.Collections.Generic.List<OboljenjaCijepljenjeDTO> Oboljenja { get;}
        public System.Collections.Generic.List<PreparatReakcijaDTO> PreparatReakcija { get;}
        public System.Collections.Generic.List<ReakcijaDTO> Reakcije { get;}

        public CijepniKartonDTO(
            int oznakaCijepljenja,
            UstanovaDTO ustanova,
            CijepljenjeDTO cijepljenje,
            System.Collections.Generic.List<OboljenjaCijepljenjeDTO> oboljenja,
            System.Collections.Generic.List<PreparatReakcijaDTO> preparatReakcija,
            System.Collections.Generic.List<ReakcijaDTO> reakcije)
        {
            OznakaCijepljenja = oznakaCijepljenja;
            Ustanova = ustanova;
            Cijepljenje = cijepljenje;
            Oboljenja = oboljenja;
            PreparatReakcija = preparatReakcija;
            Reakcije = reakcije;
        }
    }
}
