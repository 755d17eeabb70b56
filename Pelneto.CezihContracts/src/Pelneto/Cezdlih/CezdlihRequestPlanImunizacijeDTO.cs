/*
 * Holds plain data carriers for vaccine stock, ordered vaccine groups, the parts of a person's
 * vaccination record, and returned vaccines. None of these types calls another. Each is filled
 * either through a constructor that takes every value, or through public setters after a
 * parameterless constructor. Constructors copy their arguments straight into properties with two
 * adjustments: a null note on an order group becomes an empty string, and the returned-vaccine
 * type derives its package-count flag from whether a count was given. Setters apply no checks, so
 * any later assignment bypasses both adjustments.
 */
namespace Pelneto.Cezdlih
{
    /// <summary>
    /// Stock line for one vaccine batch. The constructor stores every value unchanged, so quantity,
    /// type code and expiry get no range checks, and a zero or negative KolicinaCjepiva is kept as
    /// given.
    /// </summary>
    public class LagerDTO
    {
        public string HalmedSifraCjepiva { get; set; }
        public int KolicinaCjepiva { get; set; }
        public string Serija { get; set; }
        public int SifraVrsteCjepiva { get; set; }
        public System.DateTime RokUporabe { get; set; }

        public LagerDTO(
            string halmedSifraCjepiva, 
            int kolicinaCjepiva, 
            string serija, 
            int sifraVrsteCjepiva, 
            System.DateTime rokUporabe)
        {
            HalmedSifraCjepiva = halmedSifraCjepiva;
            KolicinaCjepiva = kolicinaCjepiva;
            Serija = serija;
            SifraVrsteCjepiva = sifraVrsteCjepiva;
            RokUporabe = rokUporabe;
        }
    }

    /// <summary>
    /// One requested vaccine group in an order. The constructor parameter sifraGrupeCjepiva is
    /// stored in SifraVrsteCjepivo, so the group code passed in and the type code read out are the
    /// same value.
    /// </summary>
    public class GrupaCjepivaNarudzbeDTO
    {
        public int SifraVrsteCjepivo { get; set; }
        public int TrazenaKolicina { get; set; }
        public string Napomena { get; set; }

        public GrupaCjepivaNarudzbeDTO(int sifraGrupeCjepiva, int kolicina, string napomena)
        {
            SifraVrsteCjepivo = sifraGrupeCjepiva;
            TrazenaKolicina = kolicina;
            // A null note is replaced by an empty string, so Napomena is non-null right after
            // construction. The setter can still assign null afterwards.
            Napomena = napomena ?? string.Empty;
        }
    }
    public class AlergijaDTO
    {
        public string MKBSifra { get; set; }
        public string Napomena { get; set; }
        public AlergijaDTO() { }
    }

    /// <summary>
    /// Record of one administered dose, filled through setters. NuspojaveCijepljenjaSpecified is a
    /// separate flag that nothing here ties to NuspojaveCijepljenja, and both start false.
    /// </summary>
    public class CijepljenjeDTO
    {
        public System.DateTime DatumCijepljenja { get; set; }
        public string DozaSlijedCijepljenja { get; set; }
        public string FaksimilCijepitelja { get; set; }
        public string HalmedSifraCjepiva { get; set; }
        public string Napomena { get; set; }
        public bool NuspojaveCijepljenja { get; set; }
        public bool NuspojaveCijepljenjaSpecified { get; set; }
        public string PodaciOProizvodacu { get; set; }
        public System.DateTime RokUporabe { get; set; }
        public string Serija { get; set; }
        public int SifraVrsteCjepivo { get; set; }
        public string ZasticenoIme { get; set; }
        public string DrzavaCijepljenja { get; set; }
        public CijepljenjeDTO() { }
    }

    public class OboljenjaCijepljenjeDTO
    {
        public string MKBSifra { get; set; }
        public string Lijekovi { get; set; }
        public OboljenjaCijepljenjeDTO() { }
    }

    public class OsobniPodaciDTO
    {
        public string Ime { get; set; }
        public string Prezime { get; set; }
        public string Spol { get; set; }

        /// <summary>
        /// Item and ItemElementName are two independent strings. Nothing in this type links or
        /// validates them.
        /// </summary>
        public string Item { get; set; }
        public string ItemElementName { get; set; }
        public System.DateTime DatumRodjenja { get; set; }
        public string MjestoRodjenja { get; set; }
        public string DrzavaRodjenja { get; set; }
        public string AdresaPrebivalista { get; set; }
        public string MjestoPrebivalista { get; set; }
        public string VrticSkolaFakultet { get; set; }
        public string Tezina { get; set; }
        public string Visina { get; set; }
        /// <summary>
        /// Alergije and NuspojaveLijekova here are only yes/no flags. The allergy entries
        /// themselves travel as an AlergijaDTO list in the vaccination card query reply.
        /// </summary>
        public bool Alergije { get; set; }
        public bool NuspojaveLijekova { get; set; }
        public OsobniPodaciDTO() { }
    }

    public class PodaciOLijekuDTO
    {
        public string SifraLijeka { get; set; }
        public string MKBSifra { get; set; }
        public string Napomena { get; set; }
        public PodaciOLijekuDTO() { }
    }

    public class PreparatReakcijaDTO
    {
        public string Preparat { get; set; }
        public string Reakcija { get; set; }
        public PreparatReakcijaDTO() { }
    }

    public class ReakcijaDTO
    {
        public System.DateTime DatumReakcije { get; set; }
        public string IshodBolesti { get; set; }
        public string MKBSifra { get; set; }
        public string OpisReakcije { get; set; }
        public string PrethodneReakcije { get; set; }
        public ReakcijaDTO() { }
    }

    public class UstanovaDTO
    {
        public string SifraUstanove { get; set; }
        public string AdresaUstanove { get; set; }
        public string KontaktTelefon { get; set; }
        public string Kontaktemail { get; set; }
        public string Faksimil { get; set; }
        public UstanovaDTO() { }
    }

    /// <summary>
    /// Returned vaccine line, set up in one constructor call that stores each argument as given.
    /// </summary>
    public class VracenaCjepivaDTO
    {
        public string JedinstvenaSifraCjepiva { get; set; }
        public int SifraVrsteCjepiva { get; set; }
        public string ATK10SifraCjepiva { get; set; }
        public string GenerickoImeCjepiva { get; set; }
        public string ZasticenoImeCjepiva { get; set; }
        public string NazivProizvodacaCjepiva { get; set; }
        public string PrezentacijaCjepiva { get; set; }
        public int Doza { get; set; }
        public string Serija { get; set; }
        public string JedinicaMjere { get; set; }
        /// <summary>
        /// The package count is optional, and the companion Specified flag records whether one was
        /// supplied.
        /// </summary>
        public int? KolicinaOriginalnihPakiranja { get; set; }
        public bool KolicinaOriginalnihPakiranjaSpecified { get; set; }
        public System.DateTime RokUporabe { get; set; }

        public VracenaCjepivaDTO(
        string jedinstvenaSifraCjepiva,
        int sifraVrsteCjepiva,
        string atk10SifraCjepiva,
        string generickoImeCjepiva,
        string zasticenoImeCjepiva,
        string nazivProizvodacaCjepiva,
        string prezentacijaCjepiva,
        int doza,
        string serija,
        string jedinicaMjere,
        int? kolicinaOriginalnihPakiranja,
        System.DateTime rokUporabe)
        {
            JedinstvenaSifraCjepiva = jedinstvenaSifraCjepiva;
            SifraVrsteCjepiva = sifraVrsteCjepiva;
            ATK10SifraCjepiva = atk10SifraCjepiva;
            GenerickoImeCjepiva = generickoImeCjepiva;
            ZasticenoImeCjepiva = zasticenoImeCjepiva;
            NazivProizvodacaCjepiva = nazivProizvodacaCjepiva;
            PrezentacijaCjepiva = prezentacijaCjepiva;
            Doza = doza;
            Serija = serija;
            JedinicaMjere = jedinicaMjere;
            KolicinaOriginalnihPakiranja = kolicinaOriginalnihPakiranja;
            // The flag is derived once from HasValue: passing 3 gives a count of 3 and a flag of
            // true, while passing null gives null and false. Assigning
            // KolicinaOriginalnihPakiranja later does not update the flag, so the two drift apart
            // unless both are set.
            KolicinaOriginalnihPakiranjaSpecified = kolicinaOriginalnihPakiranja.HasValue;
            RokUporabe = rokUporabe;
        }
    }
}
