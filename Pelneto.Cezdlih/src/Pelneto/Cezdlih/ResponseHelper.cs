/*
 * Converts response objects from the service reference into the program's DTOs. The list mappers
 * share one pattern: a null array gives null rather than an empty list, null elements are skipped,
 * null strings become String.Empty, and value fields are copied as they are. The single-object
 * mappers never return null; null input gives a DTO of empty strings and defaults. CijepniKarton
 * and GetOtpremniceDTO reuse the other mappers for their nested parts.
 */
using System;
using System.Collections.Generic;

namespace Pelneto.Cezdlih;

public static class ResponseHelper
{
    /// <summary>
    /// Maps each error entry to a GreskaDTO holding its name and code. Example: input [e1, null,
    /// e2] gives a list of two DTOs, although capacity for three is reserved.
    /// </summary>
    public static List<GreskaDTO> GetListaGreska(CezdlihServiceReference.ArrayOfListaGresakaTypeGreskeGreske[] listaGresaka)
    {
        // Null means the response carried no list; callers get null, not an empty list, so they
        // must check for it.
        if (listaGresaka == null)
        {
            return null;
        }

        // Capacity equals the input length, which is an upper bound because null entries are
        // dropped.
        var result = new List<GreskaDTO>(listaGresaka.Length);
        for (var i = 0; i < listaGresaka.Length; i++)
        {
            var listaGreska = listaGresaka[i];
            // Because null entries are skipped, positions in the result need not match positions
            // in the input.
            if (listaGreska != null)
            {
                result.Add(new GreskaDTO(listaGreska.NazivGreske ?? String.Empty, listaGreska.SifraGreske ?? String.Empty));
            }
        }
        return result;
    }

    /// <summary>
    /// Only the group code and note come from the response; the last two DTO constructor arguments
    /// are always passed as their type's default.
    /// </summary>
    public static List<GrupaCjepivaDTO> GetGrupeCjepiva(CezdlihServiceReference.ArrayOfPreuzimanjePlanaImunizacijeOdgovorCjepivoCjepivo[] grupeCjepiva)
    {
        if (grupeCjepiva == null)
        {
            return null;
        }

        var result = new List<GrupaCjepivaDTO>(grupeCjepiva.Length);
        for (var i = 0; i < grupeCjepiva.Length; i++)
        {
            var grupeCjepivo = grupeCjepiva[i];
            if (grupeCjepivo != null)
            {
                result.Add(new GrupaCjepivaDTO(grupeCjepivo.SifraGrupeCjepiva, grupeCjepivo.Napomena ?? String.Empty, default, default));
            }
        }
        return result;
    }

    /// <summary>
    /// Passes fifteen values per issued vaccine to the DTO; the ten string values fall back to
    /// String.Empty, while the vaccine type code, expiry date and the ordered, issued and package
    /// counts are copied unchanged.
    /// </summary>
    public static List<IzdanoCjepivoDTO> GetIzdanaCjepiva(CezdlihServiceReference.ArrayOfPreuzimanjeOtpremniceOdgovorOtpremnicaPopisIzdanihCjepivaPreuzimanjeOtpremniceOdgovorOtpremnicaPopisIzdanihCjepiva[] popisIzdanihCjepiva)
    {
        if (popisIzdanihCjepiva == null)
        {
            return null;
        }

        var result = new List<IzdanoCjepivoDTO>(popisIzdanihCjepiva.Length);
        for (var i = 0; i < popisIzdanihCjepiva.Length; i++)
        {
            var izdanoCjepivo = popisIzdanihCjepiva[i];
            if (izdanoCjepivo != null)
            {
                // The constructor is positional, so the argument order must match
                // IzdanoCjepivoDTO's parameter order exactly, or values land in the wrong fields.
                result.Add(new IzdanoCjepivoDTO(izdanoCjepivo.SifraCjepiva ?? String.Empty, izdanoCjepivo.ImeCjepiva ?? String.Empty, izdanoCjepivo.ZasticenoImeCjepiva ?? String.Empty, izdanoCjepivo.SifraVrsteCjepiva, izdanoCjepivo.NazivProizvodaca ?? String.Empty, izdanoCjepivo.ATK10SifraCjepiva ?? String.Empty, izdanoCjepivo.JedinicaMjere ?? String.Empty, izdanoCjepivo.SerijaLOT ?? String.Empty, izdanoCjepivo.RokUporabe, izdanoCjepivo.NarucenihDoza, izdanoCjepivo.IzdanihDoza, izdanoCjepivo.KolicinaOriginalnihPakiranja, izdanoCjepivo.PrezentacijaCjepiva ?? String.Empty, izdanoCjepivo.IndZamrzavanja ?? String.Empty, izdanoCjepivo.VVMStatus ?? String.Empty));
            }
        }
        return result;
    }

    /// <summary>
    /// Never returns null: with null input every string property is String.Empty and the other
    /// properties take their type's default.
    /// </summary>
    public static OsobniPodaciDTO GetOsobniPodaci(CezdlihServiceReference.OsobniPodaciType osobniPodaciType)
    {
        // For ItemElementName the null-conditional chain also skips the ToString call, so null
        // input yields String.Empty and otherwise the value's text form is stored.
        return new OsobniPodaciDTO
        {
            Ime = osobniPodaciType?.Ime ?? String.Empty,
            Prezime = osobniPodaciType?.Prezime ?? String.Empty,
            Spol = osobniPodaciType?.Spol ?? String.Empty,
            AdresaPrebivalista = osobniPodaciType?.AdresaPrebivalista ?? String.Empty,
            Alergije = osobniPodaciType?.Alergije ?? default,
            DatumRodjenja = osobniPodaciType?.DatumRodjenja ?? default,
            DrzavaRodjenja = osobniPodaciType?.DrzavaRodjenja ?? String.Empty,
            MjestoRodjenja = osobniPodaciType?.MjestoRodjenja ?? String.Empty,
            MjestoPrebivalista = osobniPodaciType?.MjestoPrebivalista ?? String.Empty,
            Tezina = osobniPodaciType?.Tezina ?? String.Empty,
            Visina = osobniPodaciType?.Visina ?? String.Empty,
            VrticSkolaFakultet = osobniPodaciType?.VrticSkolaFakultet ?? String.Empty,
            NuspojaveLijekova = osobniPodaciType?.NuspojaveLijekova ?? default,
            Item = osobniPodaciType?.Item ?? String.Empty,
            ItemElementName = osobniPodaciType?.ItemElementName.ToString() ?? String.Empty
        };
    }

    /// <summary>
    /// Each allergy becomes an AlergijaDTO holding its code and note, with null texts turned into
    /// String.Empty.
    /// </summary>
    public static List<AlergijaDTO> GetAlergije(CezdlihServiceReference.ArrayOfAlergijeTypeAlergijeAlergije[] alergije)
    {
        if (alergije == null)
        {
            return null;
        }

        var result = new List<AlergijaDTO>(alergije.Length);
        for (var i = 0; i < alergije.Length; i++)
        {
            var alergija = alergije[i];
            if (alergija != null)
            {
                result.Add(new AlergijaDTO { MKBSifra = alergija.MKBSifra ?? String.Empty, Napomena = alergija.Napomena ?? String.Empty });
            }
        }
        return result;
    }
    /// <summary>
    /// Each medicine entry keeps its diagnosis code, medicine code and note; null entries are
    /// dropped.
    /// </summary>
    public static List<PodaciOLijekuDTO> GetLijekovi(CezdlihServiceReference.ArrayOfNuspojaveLijekTypeLijekoviLijekovi[] lijekovi)
    {
        if (lijekovi == null)
        {
            return null;
        }

        var result = new List<PodaciOLijekuDTO>(lijekovi.Length);
        for (var i = 0; i < lijekovi.Length; i++)
        {
            var lijek = lijekovi[i];
            if (lijek != null)
            {
                result.Add(new PodaciOLijekuDTO() { MKBSifra = lijek.MKBSifra ?? String.Empty, SifraLijeka = lijek.SifraLijeka ?? String.Empty, Napomena = lijek.Napomena ?? String.Empty });
            }
        }
        return result;
    }

    /// <summary>
    /// Like GetOsobniPodaci, this returns an institution DTO of empty strings when the input is
    /// null, so a composed vaccination record never holds a null institution.
    /// </summary>
    public static UstanovaDTO GetUstanova(CezdlihServiceReference.PodaciOUstanoviType ustanova)
    {
        return new UstanovaDTO
        {
            SifraUstanove = ustanova?.SifraUstanove ?? String.Empty,
            AdresaUstanove = ustanova?.AdresaUstanove ?? String.Empty,
            Faksimil = ustanova?.Faksimil ?? String.Empty,
            KontaktTelefon = ustanova?.KontaktTelefon ?? String.Empty,
            Kontaktemail = ustanova?.Kontaktemail ?? String.Empty
        };
    }

    /// <summary>
    /// Returns a filled DTO even for null input; string fields default to String.Empty and the
    /// date, side-effect and vaccine-type fields take their default values.
    /// </summary>
    public static CijepljenjeDTO GetCijepljenje(CezdlihServiceReference.CijepljenjeType cijepljenje)
    {
        // The expiry date is copied only when the response marks it as specified. Example:
        // RokUporabeSpecified false with RokUporabe set still gives the default date.
        var isRokUporabeSpecified = cijepljenje?.RokUporabeSpecified ?? default;
        // Unlike the expiry date, side effects are copied together with their Specified flag and
        // left for the caller to interpret.
        return new CijepljenjeDTO
        {
            DatumCijepljenja = cijepljenje?.DatumCijepljenja ?? default,
            DozaSlijedCijepljenja = cijepljenje?.DozaSlijedCijepljenja ?? String.Empty,
            FaksimilCijepitelja = cijepljenje?.FaksimilCijepitelja ?? String.Empty,
            HalmedSifraCjepiva = cijepljenje?.HalmedSifraCjepiva ?? String.Empty,
            Napomena = cijepljenje?.Napomena ?? String.Empty,
            NuspojaveCijepljenja = cijepljenje?.NuspojaveCijepljenja ?? default,
            NuspojaveCijepljenjaSpecified = cijepljenje?.NuspojaveCijepljenjaSpecified ?? default,
            PodaciOProizvodacu = cijepljenje?.PodaciOProizvodacu ?? String.Empty,
            RokUporabe = (isRokUporabeSpecified ? cijepljenje?.RokUporabe ?? default : default),
            Serija = cijepljenje?.Serija ?? String.Empty,
            SifraVrsteCjepivo = cijepljenje?.SifraVrsteCjepivo ?? default,
            ZasticenoIme = cijepljenje?.ZasticenoIme ?? String.Empty,
            DrzavaCijepljenja = cijepljenje?.DrzavaCijepljenja ?? String.Empty
        };
    }

    /// <summary>
    /// Maps each illness entry to its diagnosis code and medicine text, returning null for a null
    /// array.
    /// </summary>
    public static List<OboljenjaCijepljenjeDTO> GetOboljenja(CezdlihServiceReference.OboljenjaCijepljenjeType[] oboljenja)
    {
        if (oboljenja == null)
        {
            return null;
        }

        var result = new List<OboljenjaCijepljenjeDTO>(oboljenja.Length);
        for (var i = 0; i < oboljenja.Length; i++)
        {
            var oboljenje = oboljenja[i];
            if (oboljenje != null)
            {
                result.Add(new OboljenjaCijepljenjeDTO() { MKBSifra = oboljenje.MKBSifra ?? String.Empty, Lijekovi = oboljenje.Lijekovi ?? String.Empty });
            }
        }
        return result;
    }

    /// <summary>
    /// Pairs each preparation with its reaction text; null entries are skipped and null texts
    /// become String.Empty.
    /// </summary>
    public static List<PreparatReakcijaDTO> GetPreparatReakcija(CezdlihServiceReference.ArrayOfPreparatReakcijaTypePreparatReakcija[] preparatReakcije)
    {
        if (preparatReakcije == null)
        {
            return null;
        }

        var result = new List<PreparatReakcijaDTO>(preparatReakcije.Length);
        for (var i = 0; i < preparatReakcije.Length; i++)
        {
            var preparatReakcija = preparatReakcije[i];
            if (preparatReakcija != null)
            {
                result.Add(new PreparatReakcijaDTO { Preparat = preparatReakcija.Preparat ?? String.Empty, Reakcija = preparatReakcija.Reakcija ?? String.Empty });
            }
        }
        return result;
    }

    /// <summary>
    /// Reaction dates are copied unchanged while the four text fields fall back to String.Empty.
    /// </summary>
    public static List<ReakcijaDTO> GetReakcije(CezdlihServiceReference.ReakcijeType[] reakcije)
    {
        if (reakcije == null)
        {
            return null;
        }

        var result = new List<ReakcijaDTO>(reakcije.Length);
        for (var i = 0; i < reakcije.Length; i++)
        {
            var reakcija = reakcije[i];
            if (reakcija != null)
            {
                result.Add(new ReakcijaDTO { DatumReakcije = reakcija.DatumReakcije, IshodBolesti = reakcija.IshodBolesti ?? String.Empty, MKBSifra = reakcija.MKBSifra ?? String.Empty, OpisReakcije = reakcija.OpisReakcije ?? String.Empty, PrethodneReakcije = reakcija.PrethodneReakcije ?? String.Empty });
            }
        }
        return result;
    }

    /// <summary>
    /// Builds one vaccination record per non-null entry by passing each nested part to its mapper,
    /// so nested nulls follow those mappers' rules: institution and vaccination become DTOs of
    /// empty values, while illness, preparation and reaction lists stay null.
    /// </summary>
    public static List<CijepniKartonDTO> CijepniKarton(CezdlihServiceReference.UpitOCijepnomKartonuOsobeResponseUpitOCijepnomKartonuOsobeResultCijepniKarton[] cijepniKartoni)
    {
        if (cijepniKartoni == null)
        {
            return null;
        }

        var result = new List<CijepniKartonDTO>(cijepniKartoni.Length);
        for (var i = 0; i < cijepniKartoni.Length; i++)
        {
            var cijepniKarton = cijepniKartoni[i];
            if (cijepniKarton != null)
            {
                // OznakaCijepljenja is passed through unchanged as the first constructor argument.
                result.Add(new CijepniKartonDTO(cijepniKarton.OznakaCijepljenja, GetUstanova(cijepniKarton.PodaciOUstanovi), GetCijepljenje(cijepniKarton.Cijepljenje), GetOboljenja(cijepniKarton.Oboljenja), GetPreparatReakcija(cijepniKarton.PreparatReakcija), GetReakcije(cijepniKarton.Reakcije)));
            }
        }
        return result;
    }

    /// <summary>
    /// Unlike the list mappers, a null delivery note still yields a DTO.
    /// </summary>
    public static OtpremniceDTO GetOtpremniceDTO(CezdlihServiceReference.PreuzimanjeOtpremniceOdgovorOtpremnicaType otpremnice)
    {
        // The placeholder has empty strings, default delivery and dispatch dates and a null list
        // of issued vaccines, matching what GetIzdanaCjepiva returns for a null array.
        if (otpremnice == null)
        {
            return new OtpremniceDTO(String.Empty, String.Empty, default, default, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, null);
        }

        // The issued-vaccine list goes through GetIzdanaCjepiva, so it is null when the response
        // has none and otherwise holds only the non-null lines.
        return new OtpremniceDTO(otpremnice.BrojNarudzbenice ?? String.Empty, otpremnice.BrojOtpremnice ?? String.Empty, otpremnice.DatumDostave, otpremnice.DatumOtpremnice, otpremnice.HZZOSifraNarucitelja ?? String.Empty, otpremnice.HZZOSifraPosiljatelja ?? String.Empty, otpremnice.LokacijaSkladista ?? String.Empty, otpremnice.Skladiste ?? String.Empty, otpremnice.SkladistePosiljatelja ?? String.Empty, GetIzdanaCjepiva(otpremnice.PopisIzdanihCjepiva));
    }

    /// <summary>
    /// Maps each registration of interest; identity and contact strings fall back to String.Empty,
    /// while dates, flags, codes and the Specified markers are copied unchanged so callers can tell
    /// whether BrojPrijave and DatumPrijave were sent.
    /// </summary>
    public static List<CijepiSeZainteresiranDTO> GetCijepiSeZainteresiran(CezdlihServiceReference.PrijavaZainteresiranihType[] prijaveZainteresiranih)
    {
        if (prijaveZainteresiranih == null)
        {
            return null;
        }

        var result = new List<CijepiSeZainteresiranDTO>(prijaveZainteresiranih.Length);
        for (var i = 0; i < prijaveZainteresiranih.Length; i++)
        {
            var prijavaZainteresiranih = prijaveZainteresiranih[i];
            if (prijavaZainteresiranih != null)
            {
                result.Add(new CijepiSeZainteresiranDTO
                {
                    Mbo = prijavaZainteresiranih.Mbo ?? String.Empty,
                    Oib = prijavaZainteresiranih.Oib ?? String.Empty,
                    DatumRodjenja = prijavaZainteresiranih.DatumRodjenja,
                    MobTel = prijavaZainteresiranih.MobTel ?? String.Empty,
                    FiksniTel = prijavaZainteresiranih.FiksniTel ?? String.Empty,
                    Email = prijavaZainteresiranih.Email ?? String.Empty,
                    KanalKomunikacije = prijavaZainteresiranih.KanalKomunikacije,
                    Aktivan = prijavaZainteresiranih.Aktivan,
                    KronicniBolesnik = prijavaZainteresiranih.KronicniBolesnik,
                    SifraOpcine = prijavaZainteresiranih.SifraOpcine,
                    BrojPrijave = prijavaZainteresiranih.BrojPrijave,
                    BrojPrijaveSpecified = prijavaZainteresiranih.BrojPrijaveSpecified,
                    DatumPrijave = prijavaZainteresiranih.DatumPrijave,
                    DatumPrijaveSpecified = prijavaZainteresiranih.DatumPrijaveSpecified,
                    DozaSlijedCijepljenja = prijavaZainteresiranih.DozaSlijedCijepljenja ?? String.Empty
                });
            }
        }
        return result;
    }
}
