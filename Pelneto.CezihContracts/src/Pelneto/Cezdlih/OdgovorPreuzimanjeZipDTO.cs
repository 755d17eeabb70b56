/*
 * Reply that carries a zip archive as raw bytes together with the shared message header. The byte
 * array reference is stored as passed, not copied, and it may be null.
 */
namespace Pelneto.Cezdlih
{
    public class OdgovorPreuzimanjeZipDTO
    {
        public string PorukaID { get; }
        public System.DateTime VrijemeZaprimanjaZahtjeva { get; }
        public System.DateTime VrijemeSlanja { get; }
        public byte[] ZipDatoteka { get; }

        public OdgovorPreuzimanjeZipDTO(string porukaID, System.DateTime vrijemeZaprimanjaZahtjeva, System.DateTime vrijemeSlanja, byte[] zipDatoteka)
        {
            PorukaID = porukaID;
            VrijemeZaprimanjaZahtjeva = vrijemeZaprimanjaZahtjeva;
            VrijemeSlanja = vrijemeSlanja;
            ZipDatoteka = zipDatoteka;
        }

    }
}
