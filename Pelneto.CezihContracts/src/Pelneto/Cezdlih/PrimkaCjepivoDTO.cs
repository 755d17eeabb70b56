/*
 * Describes one vaccine line on a goods receipt, filled through a single constructor that takes
 * every value. Each argument goes unchanged into the matching property. The only exception is
 * KolicinaOriginalnihPakiranjaSpecified, which is derived from whether a package count was
 * supplied. Setters are public and unchecked.
 */
namespace Pelneto.Cezdlih
{
    public class PrimkaCjepivoDTO
    {
        public string ATK10SifraCjepiva { get; set; }
        public int Doza { get; set; }
        public string GenerickoImeCjepiva { get; set; }
        public string JedinicaMjere { get; set; }
        public string JedinstvenaSifraCjepiva { get; set; }
        public int? KolicinaOriginalnihPakiranja { get; set; }
        public bool KolicinaOriginalnihPakiranjaSpecified { get; set; }
        public string NazivProizvodacaCjepiva { get; set; }
        public string PrezentacijaCjepiva { get; set; }
        public System.DateTime RokUporabe { get; set; }
        public string Serija { get; set; }
        public int SifraVrsteCjepiva { get; set; }
        public string ZasticenoImeCjepiva { get; set; }

        /// <summary>
        /// Parameters follow the alphabetical property order, not the order VracenaCjepivaDTO uses,
        /// so a positional argument list written for one type does not fit the other.
        /// </summary>
        public PrimkaCjepivoDTO(
            string atk10SifraCjepiva,
            int doza,
            string generickoImeCjepiva,
            string jedinicaMjere,
            string jedinstvenaSifraCjepiva,
            int? kolicinaOriginalnihPakiranja,
            string nazivProizvodacaCjepiva,
            string prezentacijaCjepiva,
            System.DateTime rokUporabe,
            string serija,
            int sifraVrsteCjepiva,
            string zasticenoImeCjepiva)
        {
            ATK10SifraCjepiva = atk10SifraCjepiva;
            Doza = doza;
            GenerickoImeCjepiva = generickoImeCjepiva;
            JedinicaMjere = jedinicaMjere;
            JedinstvenaSifraCjepiva = jedinstvenaSifraCjepiva;
            KolicinaOriginalnihPakiranja = kolicinaOriginalnihPakiranja;
            // Null yields false and 10 yields true. Later changes through the setter do not update
            // this flag.
            KolicinaOriginalnihPakiranjaSpecified = kolicinaOriginalnihPakiranja.HasValue;
            NazivProizvodacaCjepiva = nazivProizvodacaCjepiva;
            PrezentacijaCjepiva = prezentacijaCjepiva;
            RokUporabe = rokUporabe;
            Serija = serija;
            SifraVrsteCjepiva = sifraVrsteCjepiva;
            ZasticenoImeCjepiva = zasticenoImeCjepiva;
        }
    }
}
