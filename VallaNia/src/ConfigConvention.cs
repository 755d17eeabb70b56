namespace VallaNia
{
    /// <summary>
    /// Konvencije za program.
    /// </summary>
    internal static class ConfigConvention
    {
        /// <summary>
        /// Action names compared against the requested action; review and clean are the only two
        /// defined here.
        /// </summary>
        public const string ReviewActionString = "review";
        public const string CleanActionString = "clean";
        
        /// <summary>
        /// User downloads option - za akciju generiranog pdf-a Aplinea OE
        /// </summary>
        public const string DefaultOeGeneratedPdfPath = "%UserProfile%\\Downloads";

        /// <summary>
        /// Filter datoteke Aplinea preview PDF-a koji se generira u Aplineu.
        /// </summary>
        public const string DefaultOeGeneratedPdfFilter = "cytavia_*.pdf";
    }
}
