/*
 * The last four fields become the query of the GET, and ServerId is echoed back in the reply.
 */
namespace Pelneto.Enarucivanje
{
    public class EnarucivanjeListaNarucenihRequest
    {
        public string ServerId { get; set; }
        
        public string ServerTs { get; set; }

        public string SifraUstanove { get; set; }

        public string SifraPunkta { get; set; }
        
        public string ApiKey {get; set; }

        public string DatumTermina { get; set; }
    }
}
