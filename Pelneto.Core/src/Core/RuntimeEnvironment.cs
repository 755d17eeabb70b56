namespace Pelneto.Core
{
    /// <summary>
    /// None is 0; production and certification follow.
    /// Synonyms share these values (ConfigurationParser knows only "p" and "c"; anything that is
    /// not production is test/certification). They are ordered so that Enum.ToString() still
    /// returns "production"/"certification": SyreLia passes its first letter as -e to the services.
    /// </summary>
    public enum RuntimeEnvironment
    {
        None,
        Production = production,
        Produkcija = production,
        production = 1,
        Certification = certification,
        certification = 2,
        Test = certification,
        Development = certification
    }
}
