/*
 * Defines the data shapes of a CijepniKartonLijecnika response, in which an envelope with message
 * metadata, a status and optional errors wraps a list of persons, and each person, keyed by MBO,
 * carries a list of CijepljenjeDTO records. Only the envelope is read-only after construction,
 * while the inner classes have public setters and are filled field by field.
 */
using System;
using System.Collections.Generic;
using Pelneto.Cezdlih;

namespace Pelneto.CijepniKartonLijecnika
{
    public class CijepniKartonCijepljenjeDTO
    {
        public DateTime DatumCijepljenja { get; set; }
        public string DozaSlijedCijepljenja { get; set; }
        public string HalmedSifraCjepiva { get; set; }
        /// <summary>
        /// SifraVrsteCjepivo is held as an int, while HalmedSifraCjepiva stays a string.
        /// </summary>
        public int SifraVrsteCjepivo { get; set; }
        public string CjepivoNaziv { get; set; }
    }

    public class CijepniKartonListaOsobaDTO
    {
        public DateTime VrijemeObradeZahtjeva { get; set; }
        public List<CijepniKartonOsobaDTO> ListaOsoba { get; set; }
    }

    public class CijepniKartonLijecnikaResponseDTO
    {
        public string PorukaID { get; }
        public DateTime VrijemeZaprimanjaZahtjeva { get; }
        public DateTime VrijemeSlanja { get; }
        public List<GreskaDTO> Greske { get; }
        public int StatusOdgovora { get; }
        public CijepniKartonListaOsobaDTO ListaOsoba { get; }

        /// <summary>
        /// Because greske defaults to null, Greske is null rather than an empty list when no errors
        /// are passed, so readers must check it before iterating.
        /// </summary>
        public CijepniKartonLijecnikaResponseDTO(string porukaID, DateTime vrijemeZaprimanjaZahtjeva, DateTime vrijemeSlanja, int statusOdgovora, CijepniKartonListaOsobaDTO listaOsoba, List<GreskaDTO> greske = null)
        {
            PorukaID = porukaID;
            VrijemeZaprimanjaZahtjeva = vrijemeZaprimanjaZahtjeva;
            VrijemeSlanja = vrijemeSlanja;
            StatusOdgovora = statusOdgovora;
            ListaOsoba = listaOsoba;
            Greske = greske;
        }
    }

    /// <summary>
    /// The CijepniKarton list is not created here and stays null until it is set.
    /// </summary>
    public class CijepniKartonOsobaDTO
    {
        public string MBO { get; set; }
        public List<CijepniKartonCijepljenjeDTO> CijepniKarton { get; set; }
    }
}
