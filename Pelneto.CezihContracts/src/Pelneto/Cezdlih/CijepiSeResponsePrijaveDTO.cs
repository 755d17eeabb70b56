/*
 * Reply that lists sign-ups of interested persons. It is built from the shared header, a numeric
 * status and a list of CijepiSeZainteresiranDTO entries. All values are fixed by the constructor,
 * the sign-up list is kept by reference, and the error list is null when omitted.
 */
using System.Collections.Generic;

namespace Pelneto.Cezdlih
{
    public class CijepiSeResponsePrijaveDTO
    {
        public string PorukaID { get; }
        public System.DateTime VrijemeZaprimanjaZahtjeva { get; }
        public System.DateTime VrijemeSlanja { get; }
        public List<GreskaDTO> Greske { get; }
        public int StatusOdgovora { get; }
        public System.Collections.Generic.List<CijepiSeZainteresiranDTO> PrijaveZainteresiranih { get; }

        public CijepiSeResponsePrijaveDTO(
            string porukaID,
            System.DateTime vrijemeZaprimanjaZahtjeva,
            System.DateTime vrijemeSlanja,
            int statusOdgovora,
            System.Collections.Generic.List<CijepiSeZainteresiranDTO> prijaveZainteresiranih, 
            List<GreskaDTO> greske = null)
        {
            PorukaID = porukaID;
            VrijemeZaprimanjaZahtjeva = vrijemeZaprimanjaZahtjeva;
            VrijemeSlanja = vrijemeSlanja;
            StatusOdgovora = statusOdgovora;
            PrijaveZainteresiranih = prijaveZainteresiranih;
            Greske = greske;
        }
    }
}
