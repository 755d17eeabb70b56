namespace Pelneto.Cezdlih
{
    /// <summary>
    /// ClientDLIH šalje obavijest o samom cijepljenju cijepljene 
    /// osobe-primitelja cijepiva u ZIH
    /// Šalje se nakon što cjepitelj unese sve podatke o cijepljenju u ClientDLIH-
    /// 
    /// ClientDLIH se najprije prijavljuje (CEZIH-Register) - AuthRequest
    /// ClientDLIH čita GlavniIndeksOsiguranih iz XSD-a za definiranu  šifru institucije 
    /// iz parametara 
    /// ClientDLIH šalje upit o cijepnom kartonu - UpitRequest - UpitOCijepnomKartonuOsobeRequest
    /// ClientDLIH šalje ObavijestOCijepljenju
    /// 
    /// </summary>
    public class ObavijestOCijepljenjuRequest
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
        public int OznakaCijepljenja { get; set; }
        
        /// <inheritdoc/>
        public OsobniPodaciDTO OsobniPodaci { get; set; }
        
        /// <inheritdoc/>
        public CijepljenjeDTO Cijepljenje { get; set; }
        
        /// <inheritdoc/>
        public UstanovaDTO Ustanova { get; set; }
        
        /// <inheritdoc/>
        public string Oboljenja { get; set; }

        /// <inheritdoc/>
        public string Alergije { get; set; }

        /// <inheritdoc/>
        public string PodaciOLijeku { get; set; }

        /// <inheritdoc/>
        public string PreparatReakcija { get; set; }

        /// <inheritdoc/>
        public string Reakcije { get; set; }
    }

}
