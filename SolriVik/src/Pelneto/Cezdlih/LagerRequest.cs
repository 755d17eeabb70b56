namespace Pelneto.Cezdlih
{
    /// <summary>
    /// Lager šalje Cezdlih objekt u JSON pristupom
    /// </summary>
    public class LagerRequest
    {
        /// <inheritdoc/>
        public string ServerId { get; set; }

        /// <inheritdoc/>
        public string PorukaId { get; set; }

        /// <inheritdoc/>
        public string ServerTs { get; set; }

        /// <inheritdoc/>
        public string UserId { get; set; }

        /// <summary>
        ///  Šifra ustanove s koje se šalje Lager.
        /// </summary>
        public string SifraUstanove { get; set; }

        /// <summary>
        /// Lager za sve cjepive, tj. ukupna zaliha za sve cjepive na pojedinom punktu u JSON polju. 
        /// Svaka šifra cjepiva i količina u njoj se opisani kao JSON objekt.
        /// </summary>
        public string LagerList { get; set; } 
    }
}
