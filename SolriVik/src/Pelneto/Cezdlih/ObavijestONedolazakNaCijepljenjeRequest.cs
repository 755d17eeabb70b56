namespace Pelneto.Cezdlih
{
    /// <summary>
    /// ClientDLIH šalje podatke o planiranom datumu cijepljenja 
    /// za INDEKSIRANU OSOBU koja nije dolazila radi cijepljenja
    /// (podaci su u tabeli IndeksiraneOsobeKojeNisuDolazileNaCijepljenje)
    /// ("Upis neizvršenja aktivnosti cijepljenja")
    /// 
    /// ClientDLIH se najprije prijavljuje (CEZIH-Register) - AuthRequest
    /// ClientDLIH čita GlavniIndeksOsiguranih iz XSD-a za definiranu  šifru institucije 
    /// iz parametara 
    /// ClientDLIH šalje upit o cijepnom kartonu - UpitRequest - UpitOCijepnomKartonuOsobeRequest
    /// ClientDLIH šalje ObavijestONedolazakNaCijepljenje
    /// 
    /// </summary>
    public class ObavijestONedolazakNaCijepljenjeRequest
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
        public string DozaSlijedCijepljenja { get; set; }
        
        /// <inheritdoc/>
        public int SifraVrsteCjepivo { get; set; }

        /// <inheritdoc/>
        public string PlaniraniDatumCijepljenja { get; set; }

        /// <summary>
        /// Osoba za koju se markira datum cijepljenja
        /// </summary>
        public OsobniPodaciDTO NecijepljenaOsoba { get; set; }

        /// <inheritdoc/>
        public UstanovaDTO Ustanova { get; set; }

        /// <inheritdoc/>
        public string Napomena { get; set; }
    }
}
