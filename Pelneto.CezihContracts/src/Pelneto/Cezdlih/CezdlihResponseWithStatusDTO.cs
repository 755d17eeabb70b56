/*
 * Generic reply holding only the shared header, an integer status and an optional error list. The
 * status is stored without any range check, and the error list stays null unless it is passed.
 */
namespace Pelneto.Cezdlih
{
    public class CezdlihResponseWithStatusDTO
    {
        public string PorukaID { get; }
        public System.DateTime VrijemeZaprimanjaZahtjeva { get; }
        public System.DateTime VrijemeSlanja { get; }
        public System.Collections.Generic.List<GreskaDTO> Greske { get; }
        public int StatusOdgovora { get; }

        public CezdlihResponseWithStatusDTO(
            string porukaID,
            System.DateTime vrijemeZaprimanjaZahtjeva,
            System.DateTime vrijemeSlanja,
            int statusOdgovora,
            System.Collections.Generic.List<GreskaDTO> greske = null)
        {
            PorukaID = porukaID;
            VrijemeZaprimanjaZahtjeva = vrijemeZaprimanjaZahtjeva;
            VrijemeSlanja = vrijemeSlanja;
            Greske = greske;
            StatusOdgovora = statusOdgovora;
        }
    }
}
