namespace Pelneto.Core
{
    /// <summary>
    /// Program family; the lower-case names match the legion text constants.
    /// Synonyms share the value of the lower-case name and are ordered so that Enum.ToString()
    /// still returns it (ToString is written to the ini and passed as -m to other programs).
    /// </summary>
    public enum Legion
    {
        unknown,
        None = unknown,

        Cytavia = cytavia,
        CytaviaLegion = cytavia,
        LegionZg = cytavia, // SyreLia PlayConfigurator: samo LegionZg dobiva Cytavia default konfiguraciju
        cytavia = 1,

        Alaska = alaska,
        AlaskaLegion = alaska,
        alaska = 2,

        // legije pojedinih programa (noviji Pelneto.Core)
        Hit = 3,
        ACG = 4,
        CalraVex = 5,
        Barbixa = 6,
        Parala = 7,
        Center = 8,
        Rt = 9,
        Hzzo = 10,
        Erecept = 11,
        Jaldeno = 12,
        Teleri = 13,
        Miksa = 14,
        Pelneto = 15,
        BigFour = 16,
        Production = 17
    }
}
