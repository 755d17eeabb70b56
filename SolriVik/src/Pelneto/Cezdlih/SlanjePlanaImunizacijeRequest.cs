namespace Pelneto.Cezdlih
{
    /// <summary>
    /// ClientDLIH šalje podatke o planu imunizacije definirane ustanove koja plan u CEZIH-Register šalje -
    /// SlanjePlanaImunizacijeRequest
    /// </summary>
    public class SlanjePlanaImunizacijeRequest
    {
        /// <inheritdoc/>
        public string ServerId { get; set; }

        /// <inheritdoc/>
        public string PorukaId { get; set; }

        /// <inheritdoc/>
        public string ServerTs { get; set; }


        /// <inheritdoc/>
        public string UserId { get; set; } 
        
        /// <inheritdoc/>
        public string SifraUstanove { get; set; }

        /// <inheritdoc/>
        public int GodinuZaKojuSeTraziPlan { get; set; }  

        /// <inheritdoc/>
        public string GrupeCjepiva { get; set; } 

        /// <inheritdoc/>
        public string DatumDoKadaTrebaPoslatiIspunjeniPlan { get; set; }


    }
}
