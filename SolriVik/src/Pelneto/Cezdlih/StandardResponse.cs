namespace Pelneto.Cezdlih
{
    /// <summary>
    /// Odgovor na CezdlihRequest
    /// </summary>
    public class StandardResponse
    {
        /// <inheritdoc/>
        public string ServerId { get; set; }

        /// <inheritdoc/>
        public string PorukaId { get; set; }

        /// <inheritdoc/>
        public string CezdlihRequest { get; set; }
        
        /// <inheritdoc/>
        public string ClientTs { get; set; }

        /// <inheritdoc/>
        public string StationId { get; set; }

        /// <inheritdoc/>
        public string UserId { get; set; }

        /// <inheritdoc/>
        public string ResultJson { get; set; }
    }
}
