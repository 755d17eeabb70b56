namespace Pelneto.Core
{
    /// <summary>
    /// Service names; the order sets their numeric values, so new members go at the end.
    /// </summary>
    public enum CytaviaService
    {
        None,
        CytaviaHzzoWsClient,
        TaldaRio,
        CalraVex,
        SolteVex,
        CytaviaPrint,
        VallaNia,
        SolriVik,
        TelriVia,
        CytaviaAlmClient,
        UNDEFINED
    }
}
