/*
 * Describes the replies to an immunisation plan request and to a delivery note request. Each reply
 * has the same header: a message id, when the request was received, when the reply was sent, and
 * an error list that defaults to null rather than to an empty list. The plan reply carries
 * GrupaCjepivaDTO items. The delivery-note reply wraps one OtpremniceDTO, which in turn lists
 * IzdanoCjepivoDTO lines. Apart from GrupaCjepivaDTO, all properties are get-only and fixed in the
 * constructor, and lists are stored by reference, so later changes to a passed list show through.
 */
namespace Pelneto.Cezdlih
{
    /// <summary>
    /// Plan reply: alongside the requested vaccine groups it carries the year the plan is asked for
    /// and the deadline for returning the filled plan.
    /// </summary>
    public class CezdlihResponsePlanImunizacijeDTO
    {
        public string PorukaID { get; }
        public System.DateTime VrijemeZaprimanjaZahtjeva { get; }
        public System.DateTime VrijemeSlanja { get; }
        /// <summary>
        /// Greske is null when the caller omits errors, so iterating it without a null check
        /// throws.
        /// </summary>
        public System.Collections.Generic.List<GreskaDTO> Greske { get; }
        public int GodinuZaKojuSeTraziPlan { get; }
        public System.DateTime DatumDoKadaTrebaPoslatiIspunjeniPlan { get; }
        public System.Collections.Generic.List<GrupaCjepivaDTO> GrupeCjepiva { get; }

        /// <summary>
        /// The parameter order differs from the property order: the deadline comes before the year,
        /// so positional callers must keep that sequence.
        /// </summary>
        public CezdlihResponsePlanImunizacijeDTO(
            string porukaID, 
            System.DateTime vrijemeZaprimanjaZahtjeva, 
            System.DateTime vrijemeSlanja,
            System.DateTime datumDoKadaTrebaPoslatiIspunjeniPlan,
            int godinuZaKojuSeTraziPlan,
            System.Collections.Generic.List<GrupaCjepivaDTO> grupeCjepiva,
            System.Collections.Generic.List<GreskaDTO> greske = null)
        {
            PorukaID = porukaID;
            VrijemeZaprimanjaZahtjeva = vrijemeZaprimanjaZahtjeva;
            VrijemeSlanja = vrijemeSlanja;
            Greske = greske;
            DatumDoKadaTrebaPoslatiIspunjeniPlan = datumDoKadaTrebaPoslatiIspunjeniPlan;
            GodinuZaKojuSeTraziPlan = godinuZaKojuSeTraziPlan;
            GrupeCjepiva = grupeCjepiva;
        }
    }

    /// <summary>
    /// Settable group line in which the constructor defaults make the quantity and the planned
    /// patient count optional.
    /// </summary>
    public class GrupaCjepivaDTO
    {
        public int SifraGrupeCjepiva { get; set; }
        public int Kolicina { get; set; }
        /// <summary>
        /// PlaniraniBrojPacijenata is a string, not a number, so no numeric check applies to it.
        /// </summary>
        public string PlaniraniBrojPacijenata { get; set; }
        public string Napomena { get; set; }

        /// <summary>
        /// Only the code and the note are required: new GrupaCjepivaDTO(5, null) yields a Kolicina
        /// of 0, and both PlaniraniBrojPacijenata and Napomena become empty strings.
        /// </summary>
        public GrupaCjepivaDTO(int sifraGrupeCjepiva, string napomena, int kolicina = 0, string planiraniBrojPacijenata = null)
        {
            SifraGrupeCjepiva = sifraGrupeCjepiva;
            Kolicina = kolicina;
            // Null inputs become empty strings, so both text fields are non-null right after
            // construction.
            PlaniraniBrojPacijenata = planiraniBrojPacijenata ?? string.Empty;
            Napomena = napomena ?? string.Empty;
        }
    }


    /// <summary>
    /// Delivery-note reply: the shared header plus one OtpremniceDTO, which is null if the caller
    /// passes null.
    /// </summary>
    public class CezdlihResponseOtpremniceDTO
    {
        public string PorukaID { get; }
        public System.DateTime VrijemeZaprimanjaZahtjeva { get; }
        public System.DateTime VrijemeSlanja { get; }
        public System.Collections.Generic.List<GreskaDTO> Greske { get; }
        public OtpremniceDTO Otpremnice { get; }

        public CezdlihResponseOtpremniceDTO(
            string porukaID,
            System.DateTime vrijemeZaprimanjaZahtjeva,
            System.DateTime vrijemeSlanja,
            OtpremniceDTO otpremnice,
            System.Collections.Generic.List<GreskaDTO> greske = null)
        {
            PorukaID = porukaID;
            VrijemeZaprimanjaZahtjeva = vrijemeZaprimanjaZahtjeva;
            VrijemeSlanja = vrijemeSlanja;
            Otpremnice = otpremnice;
            Greske = greske;    
        }
    }

    /// <summary>
    /// One issued vaccine line on a delivery note, immutable once built.
    /// </summary>
    public class IzdanoCjepivoDTO
    {
        public string SifraCjepiva { get; }
        public string ImeCjepiva { get; }
        public string ZasticenoImeCjepiva { get; }
        public int SifraVrsteCjepiva { get; }
        public string NazivProizvodaca { get; }
        public string ATK10SifraCjepiva { get; }
        public string JedinicaMjere { get; }
        public string SerijaLOT { get; }
        public System.DateTime RokUporabe { get; }
        /// <summary>
        /// NarucenihDoza and IzdanihDoza are stored as given, and nothing checks that issued doses
        /// stay within ordered doses.
        /// </summary>
        public int NarucenihDoza { get; }
        public int IzdanihDoza { get; }
        /// <summary>
        /// Unlike the other vaccine line types in this namespace, this count is a decimal? with no
        /// companion Specified flag, so a missing count is expressed only by null.
        /// </summary>
        public decimal? KolicinaOriginalnihPakiranja { get; }
        public string PrezentacijaCjepiva { get; }
        public string IndZamrzavanja { get; }
        public string VVMStatus { get; }

        public IzdanoCjepivoDTO(
            string sifraCjepiva, 
            string imeCjepiva,
            string zasticenoImeCjepiva,
            int sifraVrsteCjepiva,
            string nazivProizvodaca,
            string atk10SifraCjepiva,
            string jedinicaMjere,
            string serijaLOT,
            System.DateTime rokUporabe,
            int narucenihDoza,
            int izdanihDoza,
            decimal? kolicinaOriginalnihPakiranja,
            string prezentacijaCjepiva,
            string indZamrzavanja,
            string vvmStatus)
        {
            SifraCjepiva = sifraCjepiva;
            ImeCjepiva = imeCjepiva;
            ZasticenoImeCjepiva = zasticenoImeCjepiva;
            SifraVrsteCjepiva = sifraVrsteCjepiva;
            NazivProizvodaca = nazivProizvodaca;
            ATK10SifraCjepiva = atk10SifraCjepiva;
            JedinicaMjere = jedinicaMjere;
            SerijaLOT = serijaLOT;
            RokUporabe = rokUporabe;
            NarucenihDoza = narucenihDoza;
            IzdanihDoza = izdanihDoza;
            KolicinaOriginalnihPakiranja = kolicinaOriginalnihPakiranja;
            PrezentacijaCjepiva = prezentacijaCjepiva;
            IndZamrzavanja = indZamrzavanja;
            VVMStatus = vvmStatus;
        }
    }

    /// <summary>
    /// Header of one delivery note together with its issued vaccine lines. Both dates and all codes
    /// pass through unchecked.
    /// </summary>
    public class OtpremniceDTO
    {
        public string BrojNarudzbenice { get; }
        public string BrojOtpremnice { get; }
        public System.DateTime DatumDostave { get; }
        public System.DateTime DatumOtpremnice { get; }
        public string HZZOSifraNarucitelja { get; }
        public string HZZOSifraPosiljatelja { get; }
        public string LokacijaSkladista { get; }
        public string Skladiste { get; }
        public string SkladistePosiljatelja { get; }
        public System.Collections.Generic.List<IzdanoCjepivoDTO> IzdanaCjepiva { get; }

        public OtpremniceDTO(
            string brojNarudzbenice,
            string brojOtpremnice,
            System.DateTime datumDostave,
            System.DateTime datumOtpremnice,
            string hzzoSifraNarucitelja,
            string hzzoSifraPosiljatelja,
            string lokacijaSkladista,
            string skladiste,
            string skladistePosiljatelja,
            System.Collections.Generic.List<IzdanoCjepivoDTO> izdanaCjepiva)
        {
            BrojNarudzbenice = brojNarudzbenice;
            BrojOtpremnice = brojOtpremnice;
            DatumDostave = datumDostave;
            DatumOtpremnice = datumOtpremnice;
            HZZOSifraNarucitelja = hzzoSifraNarucitelja;
            HZZOSifraPosiljatelja = hzzoSifraPosiljatelja;
            LokacijaSkladista = lokacijaSkladista;
            Skladiste = skladiste;
            SkladistePosiljatelja = skladistePosiljatelja;
            IzdanaCjepiva = izdanaCjepiva;
        }
    }
}
