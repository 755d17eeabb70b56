namespace Pelneto.Cezdlih
{
    /// <summary>
    /// ClientDLIH šalje poruku o prekidu unosa podataka prilikom cijepljenja
    /// na primjer kada pružatelj s liste čekanja uključenoj u plan imunizacije 
    /// odaberi drugog pacijenta koji u u planu imunizacije nije uključen
    /// </summary>
    public class OtkazivanjeObavijestOCijepljenjeRequest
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
        /// Porukja Id poruke ObavijestOCijepljenju kojoj se šalje otkazivanje
        /// </summary>
        public string StornoPorukaID { get; set; }
    }
}
