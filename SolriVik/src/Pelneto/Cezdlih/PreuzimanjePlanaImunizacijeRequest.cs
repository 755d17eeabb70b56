namespace Pelneto.Cezdlih
{
    /// <summary>
    /// ClientDLIH šalje poruku kojom se traži sve planove
    /// imunizacije koje je definirana ustanova šifra poslala 
    /// za indeksirane osobe na temelju posebnog koeficijenta 
    /// ugovorenih termina (prema CEZIH) prema definiranim šiframa ustanova u parametrima
    /// 
    /// ClientDLIH sinkronizira podatke o planu imunizacije preuzeto iz CEZIH-Register -
    /// PreuzimanjePlanaImunizacijeRequest
    /// </summary>
    public class PreuzimanjePlanaImunizacijeRequest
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
        public int Godina { get; set; }

        /// <inheritdoc/>
        public string SifraUstanove { get; set; }
    }
}
