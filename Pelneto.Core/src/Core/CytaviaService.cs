namespace Pelneto.Core
{
    /// <summary>
    /// Service names; the order sets their numeric values, so new members go at the end.
    /// Synonyms (SyreLia *Config: base(CytaviaService.X, "ProgramName")) share the value of the
    /// program name and are ordered so that Enum.ToString() still returns the program name, which
    /// SyreLia uses as the ini section and history name.
    /// </summary>
    public enum CytaviaService
    {
        UNDEFINED = None,
        None = 0,
        CytaviaHzzoWsClient = 1,
        TaldaRio = 2,
        FenmeNexWs = TaldaRio,
        CalraVex = 3,
        Signer = SolteVex,
        SolteVex = 4,
        Print = CytaviaPrint,
        CytaviaPrint = 5,
        Reviewer = VallaNia, // "review" verb programa VallaNia
        VallaNia = 6,
        SolriVik = 7,
        TelriVia = 8,
        CytaviaAlmClient = 9
    }
}
