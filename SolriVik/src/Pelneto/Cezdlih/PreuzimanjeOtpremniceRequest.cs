namespace Pelneto.Cezdlih
{
    /// <summary>
    /// ClientDLIH šalje poruku kojom se traži sve otpremnice koje je definirana ustanova šifra 
    /// poslala za narudžbenicu (u CEZIH-Register) 
    /// prema definiranim šiframa ustanova u parametrima
    /// 
    /// ClientDLIH sinkronizira narudžbu u CEZIH-Register - SljedecaNarudzbaRequest
    /// ClientDLIH preuzima otpremnicu - PreuzimanjeOtpremniceRequest
    /// 
    /// </summary>
    public class PreuzimanjeOtpremniceRequest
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
    }
}
