// Stand-in for the ALM server's review resource, worked out from VallaNia's ReviewSender: the
// workstation report arrives as a JSON POST {ReviewId, StationId, MachineGuid, Os, Windows, Net,
// Cpu, Network, Storage, Printer, Version}; it is stored as <data>/review/<ReviewId>.json and
// answered with HTTP 200 and the X-aplilegion header, which the sender needs to count it as sent.
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlmServer
{
    public sealed class ReviewStore
    {
        public const string AlmHeader = "X-aplilegion";

        public string ReviewFolder { get; }

        public ReviewStore(string dataFolder)
        {
            ReviewFolder = Path.Combine(Path.GetFullPath(dataFolder), "review");
        }

        public void Register(AlmHttpServer server)
        {
            server["review"] = Review;
        }

        public AlmResponse Review(AlmRequest request)
        {
            var refused = request.ReadJsonPost(out JObject review);
            if (refused != null)
            {
                return refused;
            }

            var reviewId = (string)review["ReviewId"] ?? string.Empty;
            if (reviewId.Trim().Length == 0 || reviewId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || reviewId.Contains(".."))
            {
                return AlmResponse.Text(400, "ReviewId nije ispravan");
            }

            Directory.CreateDirectory(ReviewFolder);
            File.WriteAllText(Path.Combine(ReviewFolder, reviewId + ".json"), review.ToString(Formatting.Indented), new UTF8Encoding(false));

            var response = AlmResponse.Text(200, reviewId);
            response.Headers[AlmHeader] = "AlmServer";
            return response;
        }
    }
}
