namespace Pelneto.Cezdlih
{
    /// <summary>
    /// Umjesto servisa "LijekCheck" u projektu "DLZIH-CLIENT" 
    /// ovdje se koristi servis "UpitOCijepnomKartonuOsobe".
    /// </summary>
    public class UpitOCijepnomKartonuOsobeRequest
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
        public string ItemId { get; set; }

        /// <inheritdoc/>
        public string ItemName { get; set; }
    }
}
