/*
 * ResultJson holds the rewritten service JSON on success. Otherwise ErrorMessage holds the reason.
 */
namespace Pelneto.Enarucivanje
{
    public class EnarucivanjeListaNarucenihResponse
    {
        public string ServerId { get; set; }

        public string ClientTs { get; set; }

        public string StationId { get; set; }

        public string UserId { get; set; }

        public string ResultJson { get; set; }
        
        public string ErrorMessage { get; set; }
    }
}
