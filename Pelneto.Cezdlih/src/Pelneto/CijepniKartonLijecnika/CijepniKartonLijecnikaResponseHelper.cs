/*
 * Converts the generated SOAP response types into DTOs. GetListaOsoba walks the persons and uses
 * GetCijepniKarton and GetCijepljenje for each person's records, while GetListaGreska maps error
 * entries. A null input array yields null rather than an empty list, null items are skipped, and
 * missing scalar fields become empty strings, zero or DateTime.MinValue.
 */
using Pelneto.Cezdlih;
using Pelneto.CijepniKartonLijecnika.CijepniKartonLijecnikaServiceReference;
using System;
using System.Collections.Generic;

namespace Pelneto.CijepniKartonLijecnika
{
    public static class CijepniKartonLijecnikaResponseHelper
    {
        public static CijepniKartonListaOsobaDTO GetListaOsoba(ArrayOfListaOsoba listaOsoba)
        {
            if (listaOsoba == null)
            {
                return null;
            }
            List<CijepniKartonOsobaDTO> osobeList = new List<CijepniKartonOsobaDTO>();
            // Any exception while walking the persons is swallowed: persons added before it are
            // kept, and the result is still returned with VrijemeObradeZahtjeva.
            try
            {
                if (listaOsoba.Osoba != null)
                {
                    for (int i = 0; i < listaOsoba.Osoba.Length; i++)
                    {
                        ArrayOfListaOsobaOsoba stavka = listaOsoba.Osoba[i];
                        if (stavka != null)
                        {
                            osobeList.Add(new CijepniKartonOsobaDTO
                            {
                                MBO = stavka.OsobniPodaci?.MBO ?? string.Empty,
                                CijepniKarton = GetCijepniKarton(stavka.CijepniKarton)
                            });
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return new CijepniKartonListaOsobaDTO
            {
                VrijemeObradeZahtjeva = listaOsoba.VrijemeObradeZahtjeva,
                ListaOsoba = osobeList
            };
        }
        public static List<CijepniKartonCijepljenjeDTO> GetCijepniKarton(ArrayOfListaOsobaOsobaCijepniKarton[] cijepniKartoni)
        {
            if (cijepniKartoni == null)
            {
                return null;
            }
            // Capacity is the input length; skipped null entries only make the list shorter. For
            // example, three records with one null give two items.
            List<CijepniKartonCijepljenjeDTO> cijepniKartonList = new List<CijepniKartonCijepljenjeDTO>(cijepniKartoni.Length);
            for (int i = 0; i < cijepniKartoni.Length; i++)
            {
                ArrayOfListaOsobaOsobaCijepniKarton stavka = cijepniKartoni[i];
                if (stavka != null)
                {
                    // A record whose Cijepljenje is null still adds an item, filled with defaults
                    // by GetCijepljenje.
                    cijepniKartonList.Add(GetCijepljenje(stavka.Cijepljenje));
                }
            }
            return cijepniKartonList;
        }
        /// <summary>
        /// Never returns null. For a null input every field falls back: DatumCijepljenja to
        /// DateTime.MinValue, the strings to empty and SifraVrsteCjepivo to 0.
        /// </summary>
        public static CijepniKartonCijepljenjeDTO GetCijepljenje(ArrayOfListaOsobaOsobaCijepniKartonCijepljenje cijepljenje)
        {
            return new CijepniKartonCijepljenjeDTO
            {
                DatumCijepljenja = cijepljenje?.DatumCijepljenja ?? DateTime.MinValue,
                DozaSlijedCijepljenja = cijepljenje?.DozaSlijedCijepljenja ?? string.Empty,
                HalmedSifraCjepiva = cijepljenje?.HalmedSifraCjepiva ?? string.Empty,
                SifraVrsteCjepivo = cijepljenje?.SifraVrsteCjepivo ?? 0,
                CjepivoNaziv = cijepljenje?.CjepivoNaziv ?? string.Empty
            };
        }
        public static List<GreskaDTO> GetListaGreska(ArrayOfListaGresakaTypeGreskeGreske[] listaGresaka)
        {
            if (listaGresaka == null)
            {
                return null;
            }
            List<GreskaDTO> greskeList = new List<GreskaDTO>(listaGresaka.Length);
            for (int i = 0; i < listaGresaka.Length; i++)
            {
                ArrayOfListaGresakaTypeGreskeGreske stavka = listaGresaka[i];
                if (stavka != null)
                {
                    // A null name or code becomes an empty string, so GreskaDTO never receives
                    // null text.
                    greskeList.Add(new GreskaDTO(stavka.NazivGreske ?? string.Empty, stavka.SifraGreske ?? string.Empty));
                }
            }
            return greskeList;
        }
    }
}
