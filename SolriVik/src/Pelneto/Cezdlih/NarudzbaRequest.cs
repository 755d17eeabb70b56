namespace Pelneto.Cezdlih
{
    /// <summary>
    /// Kada je na pojedinom punktu u ClientDLIH-u kreirana narudžba 
    /// šalje se Cezdlih objekt u JSON pristupom za određeno skladište
    /// </summary>
    public class NarudzbaRequest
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
        /// Broj narudžbenice
        /// </summary>
        public string BrojNarudzbenice { get; set; }

        /// <summary>
        /// Podaci o skladištu za koje se narudžba kreira, 
        /// definirani u pregledu skladišta – <see cref="LokacijaSkladistaDTO"/>
        /// </summary>
        public string PodaciOSkladistu { get; set; }

        /// <summary>
        /// Šifra ustanove koja kreira narudžbu 
        /// </summary>
        public string SifraUstanoveNarucitelj { get; set; }

        /// <summary>
        /// Šifra ustanove od koje se naručuje
        /// </summary>
        public string SifraUstanoveOdKojegSeNarucuje { get; set; }

        /// <summary>
        /// Podaci o lokaciji skladišta u koje se izdaju cjepiva, 
        /// šalju se podaci o Majčinskom skladištu – <see cref="LokacijaSkladistaDTO"/>
        /// </summary>
        public string PodaciOLokacijiSkladista { get; set; }

        /// <summary>
        /// Datum kreiranja narudžbenice
        /// </summary>
        public string DatumKreiranjaNarudzbenice { get; set; }

        /// <summary>
        /// Svaka narudžbenica mora imati minimalno jednu ili više 
        /// grupa cjepiva – <see cref="GrupaCjepivaNarudzba"/>
        /// </summary>
        public string GrupeCjepiva { get; set; }
    }
}
