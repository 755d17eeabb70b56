// Stand-in for the HZZO RacIzv ("racuni") service TaldaRio calls: SOAP 1.2, the JSON requests and
// answers as base64 byte arrays. What it holds, under its data folder:
//   racuni/<id>.json       invoices received by ZaprimanjeRacuna, each given a new id
//   izvjestaji/<id>.json   reports received by ZaprimanjeIzvjestaja, replaced by PromjenaPostojecegIzvjestaja
//                          (which leaves izvjestaji/<id>.changed)
// StatusRacuna(sifraUstanove) lists the invoices received whose "sifraUstanove" is that code, each
// with its id, state and the invoice as received;
// StatusIzvjestaja(id) answers the state of that report. An unknown report id is a SOAP fault.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace HealthServices
{
    public sealed class RacIzvHandler : ServiceHandler
    {
        private static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";
        private static readonly XNamespace Ns = "https://ws.cezih.hr:15443/racizv";

        public override string Path => "/racizv";

        public override void Handle(HealthRequest request, HealthResponse response)
        {
            var body = XDocument.Load(new MemoryStream(request.Body)).Root.Element(Soap + "Body").Elements().First();
            var op = body.Name.LocalName;
            XElement answer;
            try
            {
                string json;
                switch (op)
                {
                    case "ZaprimanjeRacuna":
                        json = Receive("racuni", Request(body, "jsonZahtjev"));
                        break;
                    case "ZaprimanjeIzvjestaja":
                        json = Receive("izvjestaji", Request(body, "jsonZahtjev"));
                        break;
                    case "PromjenaPostojecegIzvjestaja":
                        json = ChangeReport(Request(body, "jsonZahtjev"));
                        break;
                    case "StatusRacuna":
                        json = InvoiceStatus((string)body.Element(Ns + "sifraUstanove") ?? string.Empty);
                        break;
                    case "StatusIzvjestaja":
                        json = ReportStatus((string)body.Element(Ns + "id") ?? string.Empty);
                        break;
                    default:
                        throw new InvalidOperationException("ERR_UNKNOWN_OPERATION");
                }

                answer = new XElement(Ns + (op + "Response"),
                    new XElement(Ns + (op + "Result"), Convert.ToBase64String(Encoding.UTF8.GetBytes(json))));
            }
            catch (InvalidOperationException e)
            {
                response.Status = 500;
                answer = new XElement(Soap + "Fault",
                    new XElement(Soap + "Code", new XElement(Soap + "Value", "soap:Receiver")),
                    new XElement(Soap + "Reason", new XElement(Soap + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), e.Message)));
            }

            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", answer));
            response.SetText(envelope.ToString(SaveOptions.DisableFormatting), "application/soap+xml; charset=utf-8");
        }

        private string Receive(string kind, string json)
        {
            Parse(json);
            var id = Guid.NewGuid().ToString("N");
            System.IO.File.WriteAllText(File(kind, id), json);
            return $"{{\"id\":\"{id}\",\"status\":\"ZAPRIMLJEN\"}}";
        }

        private string ChangeReport(string json)
        {
            var id = (string)Parse(json).Element("id") ?? string.Empty;
            if (!System.IO.File.Exists(File("izvjestaji", id)))
            {
                throw new InvalidOperationException("ERR_REPORT_NOT_FOUND");
            }

            System.IO.File.WriteAllText(File("izvjestaji", id), json);
            System.IO.File.WriteAllText(System.IO.Path.ChangeExtension(File("izvjestaji", id), ".changed"), DateTime.UtcNow.ToString("o"));
            return $"{{\"id\":\"{id}\",\"status\":\"PROMIJENJEN\"}}";
        }

        private string InvoiceStatus(string sifraUstanove)
        {
            var rows = Directory.GetFiles(Folder("racuni"), "*.json")
                .Where(f => (string)Parse(System.IO.File.ReadAllText(f)).Element("sifraUstanove") == sifraUstanove)
                .OrderBy(System.IO.File.GetLastWriteTimeUtc)
                .Select(f => $"{{\"id\":\"{System.IO.Path.GetFileNameWithoutExtension(f)}\",\"status\":\"ZAPRIMLJEN\",\"racun\":{System.IO.File.ReadAllText(f)}}}");
            return "[" + string.Join(",", rows) + "]";
        }

        private string ReportStatus(string id)
        {
            var path = File("izvjestaji", id);
            if (id.Length == 0 || !System.IO.File.Exists(path))
            {
                throw new InvalidOperationException("ERR_REPORT_NOT_FOUND");
            }

            var changed = System.IO.File.Exists(System.IO.Path.ChangeExtension(path, ".changed"));
            return $"{{\"id\":\"{id}\",\"status\":\"{(changed ? "PROMIJENJEN" : "ZAPRIMLJEN")}\"}}";
        }

        private static string Request(XElement body, string field) =>
            Encoding.UTF8.GetString(Convert.FromBase64String((string)body.Element(Ns + field) ?? string.Empty));

        /// <summary>The JSON request as XML (the framework's JSON reader); a request that is not JSON is a fault.</summary>
        private static XElement Parse(string json)
        {
            try
            {
                using (var reader = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(json), XmlDictionaryReaderQuotas.Max))
                {
                    return XElement.Load(reader);
                }
            }
            catch (XmlException)
            {
                throw new InvalidOperationException("ERR_JSON_INVALID");
            }
        }

        private string File(string kind, string id) => System.IO.Path.Combine(Folder(kind), System.IO.Path.GetFileName(id) + ".json");

        private string Folder(string kind)
        {
            var folder = System.IO.Path.Combine(DataFolder, kind);
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
