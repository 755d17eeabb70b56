// Stand-in for the ALM server's problem resource, worked out from SyreLia's AlmProblemReporter:
// the report (AlmReportUploadDTO as JSON) is stored as <data>/problem/<n>.json, n counting up, and
// answered "id=<n>" with the X-aplilegion header.
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlmServer
{
    public sealed class ProblemStore
    {
        private readonly string _folder;
        private readonly object _gate = new object();

        public ProblemStore(string dataFolder)
        {
            _folder = Path.Combine(Path.GetFullPath(dataFolder), "problem");
        }

        public void Register(AlmHttpServer server)
        {
            server["problem"] = Problem;
        }

        public AlmResponse Problem(AlmRequest request)
        {
            var refused = request.ReadJsonPost(out JObject report);
            if (refused != null) return refused;
            int id;
            lock (_gate)
            {
                Directory.CreateDirectory(_folder);
                id = Directory.GetFiles(_folder, "*.json").Length + 1;
                File.WriteAllText(Path.Combine(_folder, id + ".json"), report.ToString(Formatting.Indented), new UTF8Encoding(false));
            }
            var response = AlmResponse.Text(200, "id=" + id);
            response.Headers[ReviewStore.AlmHeader] = "AlmServer";
            return response;
        }
    }
}
