namespace Pelneto.Cezdlih
{
    /// <summary>
    /// Nakon što se stranvi promijene šalje se Primka
    /// </summary>
    public class PrimkaRequest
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
        public string BrojNarudzbenice { get; set; }

        /// <inheritdoc/>
        public string BrojOtpremnice { get; set; }

        /// <inheritdoc/>
        public string BrojPrimke { get; set; }

        /// <summary>
        /// Podaci o cjepivima koja su primljena u okviru narudžbenice, i otpremnice
        /// </summary>
        public string PrimkaCjepivo { get; set; }

    }

}
