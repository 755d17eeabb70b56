namespace Pelneto.Cezdlih
{
    /// <summary>
    /// ClientDLIH šalje obavijest o otpisu cjepiva O OTPISU CIJEPIVA 
    /// OPASNIH PO ZDRAVLJE ZBOG: NEISPRAVNOG POSTUPANJA PRI PRIJEVOZU, 
    /// ČUVANJU, SKLADIŠTENJU, ISTEKOM KLINIČKOG ROKA URAVNOTEŽENOSTI 
    /// ILI POVEĆANIM ODBACIVANJEM
    /// </summary>
    public class OtpisRequest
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
        public string BrojObavijestiOPovratu { get; set; }

        /// <inheritdoc/>
        public string DatumObavijesti { get; set; }

        /// <inheritdoc/>
        public int SifraRazloga { get; set; }

        /// <inheritdoc/>
        public string SifraUstanovePosiljatelja { get; set; }

        /// <inheritdoc/>
        public string SifraUstanovePrimatelja { get; set; }

        /// <inheritdoc/>
        public string VracenaCjepiva { get; set; }
    }
}
