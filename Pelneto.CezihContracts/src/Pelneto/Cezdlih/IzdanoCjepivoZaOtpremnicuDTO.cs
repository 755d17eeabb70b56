/*
 * Describes one vaccine line issued against an order for a delivery note: its identity, batch,
 * expiry and dose counts. The constructor fills every property, and the optional package count
 * gets a companion flag derived from whether a value was given. Properties have public setters, so
 * the object can be changed after construction without any checks.
 */
namespace Pelneto.Cezdlih
{
    public class IzdanoCjepivoZaOtpremnicuDTO
    {
        public string JedinstvenaSifraCjepiva { get; set; }
        public string ZasticenoImeCjepiva { get; set; }
        public string GenerickoImeCjepiva { get; set; }
        public int SifraVrsteCjepiva { get; set; }
        public string NazivProizvodacaCjepiva { get; set; }
        public string ATK10SifraCjepiva { get; set; }
        public string JedinicaMjere { get; set; }
        public string Serija { get; set; }

        public System.DateTime RokUporabe { get; set; }

        /// <summary>
        /// NarucenihDoza and IzdanaKolicina are independent ints, so an issued amount above the
        /// ordered amount is accepted without error.
        /// </summary>
        public int NarucenihDoza { get; set; }
        public int IzdanaKolicina { get; set; }
        /// <summary>
        /// Assigning this after construction leaves KolicinaOriginalnihPakiranjaSpecified
        /// unchanged, so both must be updated together to stay consistent.
        /// </summary>
        public int? KolicinaOriginalnihPakiranja { get; set; }
        public bool KolicinaOriginalnihPakiranjaSpecified { get; set; }
        public string PrezentacijaCjepiva { get; set; }
        public string IndikatorZamrzavanja { get; set; }
        public string VVMStatus { get; set; }

        public IzdanoCjepivoZaOtpremnicuDTO(
            string jedinstvenaSifraCjepiva, 
            string zasticenoImeCjepiva, 
            string generickoImeCjepiva,
            int sifraVrsteCjepiva,
            string nazivProizvodacaCjepiva,
            string atk10SifraCjepiva,
            string jedinicaMjere,
            string serija,
            System.DateTime rokUporabe,
            int narucenihDoza, 
            int izdanaKolicina, 
            int? kolicinaOriginalnihPakiranja, 
            string prezentacijaCjepiva,
            string indikatorZamrzavanja,
            string vvmStatus)
        {
            JedinstvenaSifraCjepiva = jedinstvenaSifraCjepiva;
            ZasticenoImeCjepiva = zasticenoImeCjepiva;
            GenerickoImeCjepiva = generickoImeCjepiva;
            SifraVrsteCjepiva = sifraVrsteCjepiva;
            NazivProizvodacaCjepiva = nazivProizvodacaCjepiva;
            ATK10SifraCjepiva = atk10SifraCjepiva;
            JedinicaMjere = jedinicaMjere;
            Serija = serija;
            RokUporabe = rokUporabe;
            NarucenihDoza = narucenihDoza;
            IzdanaKolicina = izdanaKolicina;
            KolicinaOriginalnihPakiranja = kolicinaOriginalnihPakiranja;
            // For example, a count of 2 sets the flag to true, and null sets it to false.
            KolicinaOriginalnihPakiranjaSpecified = kolicinaOriginalnihPakiranja.HasValue;
            PrezentacijaCjepiva = prezentacijaCjepiva;
            IndikatorZamrzavanja = indikatorZamrzavanja;
            VVMStatus = vvmStatus;
        }
    }
}
