/*
 * Holds Enarucivanje client constants: 3 send retries, a 5000 ms pause after exceptions, a
 * production endpoint, a certification endpoint and a query-string template.
 */
namespace Pelneto.Enarucivanje
{
    public static class EnarucivanjeConventions
    {
        public const int SendMessageRetries = 3;
        public const int SleepAfterExceptionMs = 5000;
        public const string AdresaProdukcije = "https://e-narucivanje.cezih.hr:32859/DohvatListeNarucenihPacijenata";
        public const string AdresaCertifikacije = "http://cezeltest.cezih.hr:32859/DohvatListeNarucenihPacijenata";
        /// <summary>
        /// Holds four brace-delimited placeholders, sifraUstanove, sifraPunkta, apiKey and
        /// datumTermina, joined by ampersands.
        /// </summary>
        public const string UrlParametri = "sifraUstanove={sifraUstanove}&sifraPunkta={sifraPunkta}&apiKey={apiKey}&datumTermina={datumTermina}";
    }
}
