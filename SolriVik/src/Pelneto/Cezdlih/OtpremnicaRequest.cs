namespace Pelneto.Cezdlih
{
    /// <summary>
    /// Nakon što se stranvi promijene šalje se Otpremnica
    /// </summary>
    public class OtpremnicaRequest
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
        public string BrojOtpremnice { get; set; }

        /// <inheritdoc/>
        public string BrojNarudzbenice { get; set; }

        /// <inheritdoc/>
        public string SifraUstanovePosiljatelja { get; set; }

        /// <inheritdoc/>
        public string SifraUstanovePrimatelja { get; set; }

        /// <inheritdoc/>
        public string PodaciOSkladistuSKojeSeIzdaje { get; set; }

        /// <inheritdoc/>
        public string PodaciOSkladistuNaKojeSeIzdaje { get; set; }
        
        /// <inheritdoc/>
        public string PodaciOLokacijiSkladista { get; set; }

        /// <inheritdoc/>
        public string PlaniraniDatumDostave { get; set; }

        /// <inheritdoc/>
        public string DatumOtpremnice { get; set; }

        /// <inheritdoc/>
        public string IzdanaCjepiva { get; set; }
    }
}
