// Stand-in for the CEZIH web service (ASMX, SOAP 1.1, document/literal bare) that TaldaRio calls.
// What it holds, under its data folder:
//   uploads/<name>       files received by upload; each upload also gets a processing result
//   results/<name>.txt   the processing results (size and SHA-256 of the upload), listed and fetched
//   patients/<folder>/   patient lists: the folders are listed, a folder is fetched as a zip
//   otisli/<name>        departed-patient files: listed and fetched
//   archive/<kind>/      where archiving moves a result or a departed-patient file
// An unknown name is answered with a SOAP fault ERR_FILE_NOT_FOUND, as the service reports errors.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace HealthServices
{
    public sealed class CezihWsHandler : ServiceHandler
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Types = "urn:publicid:-:CEZIH:WS-types:1.0";

        public override string Path => "/cezihws";

        public override void Handle(HealthRequest request, HealthResponse response)
        {
            var body = XDocument.Load(new MemoryStream(request.Body)).Root.Element(Soap + "Body").Elements().First();
            string Field(string name) => (string)body.Element(Types + name) ?? string.Empty;
            object answer;
            try
            {
                switch (body.Name.LocalName)
                {
                    case "EchoRequest":
                        answer = new XElement(Types + "EchoResponse", body.Value);
                        break;
                    case "UploadRequest":
                        answer = Upload(Field("imeDatoteke"), Convert.FromBase64String(Field("datoteka")));
                        break;
                    case "ListaRezultataListRequest":
                        answer = List("ListaRezultataListResponse", "imeDatoteke", Names("results"));
                        break;
                    case "RezultatObradeRequest":
                        answer = FileAnswer("RezultatObradeResponse", body.Value, Existing("results", body.Value));
                        break;
                    case "ArhivirajRezultatObradeRequest":
                        answer = Archive("ArhivirajRezultatObradeResponse", "results", body.Value);
                        break;
                    case "ListaPacijenataListRequest":
                        answer = List("ListaPacijenataListResponse", "imeMape",
                            Directory.GetDirectories(Folder("patients")).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
                        break;
                    case "ListaPacijenataZipRequest":
                        answer = PatientsZip("ListaPacijenataZipResponse", body.Value);
                        break;
                    case "ListaPacijenataLastZipRequest":
                        var last = new DirectoryInfo(Folder("patients")).GetDirectories().OrderBy(d => d.LastWriteTimeUtc).LastOrDefault();
                        answer = PatientsZip("ListaPacijenataLastZipResponse", last?.Name ?? string.Empty);
                        break;
                    case "ListaOtisliPacijentiListRequest":
                        answer = List("ListaOtisliPacijentiListResponse", "imeDatoteke", Names("otisli"));
                        break;
                    case "OtisliPacijentiRequest":
                        answer = new XElement(Types + "OtisliPacijentiResponse",
                            new XElement(Types + "datoteka", Convert.ToBase64String(File.ReadAllBytes(Existing("otisli", body.Value)))));
                        break;
                    case "ArhivirajOtisliPacijentiRequest":
                        answer = Archive("ArhivirajOtisliPacijentiResponse", "otisli", body.Value);
                        break;
                    default:
                        throw new SoapFault("ERR_UNKNOWN_OPERATION");
                }
            }
            catch (SoapFault fault)
            {
                response.Status = 500;
                answer = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", fault.Message));
            }

            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", answer));
            response.SetText(envelope.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8");
        }

        private XElement Upload(string name, byte[] content)
        {
            name = System.IO.Path.GetFileName(name);
            if (name.Length == 0)
            {
                throw new SoapFault("ERR_FILE_NAME_MISSING");
            }

            File.WriteAllBytes(System.IO.Path.Combine(Folder("uploads"), name), content);
            string hash;
            using (var sha = SHA256.Create())
            {
                hash = BitConverter.ToString(sha.ComputeHash(content)).Replace("-", string.Empty);
            }

            File.WriteAllText(System.IO.Path.Combine(Folder("results"), name + ".txt"), $"{name} received: {content.Length} bytes, SHA-256 {hash}\n");
            return new XElement(Types + "UploadResponse", "SUCCESS");
        }

        private XElement PatientsZip(string element, string folderName)
        {
            var folder = Existing("patients", folderName);
            var zip = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            ZipFile.CreateFromDirectory(folder, zip);
            var content = File.ReadAllBytes(zip);
            File.Delete(zip);
            return new XElement(Types + element,
                new XElement(Types + "imeDatoteke", System.IO.Path.GetFileName(folder) + ".zip"),
                new XElement(Types + "datoteka", Convert.ToBase64String(content)));
        }

        private XElement FileAnswer(string element, string name, string path) =>
            new XElement(Types + element,
                new XElement(Types + "imeDatoteke", name),
                new XElement(Types + "datoteka", Convert.ToBase64String(File.ReadAllBytes(path))));

        private XElement Archive(string element, string kind, string name)
        {
            var path = Existing(kind, name);
            var target = System.IO.Path.Combine(Folder(System.IO.Path.Combine("archive", kind)), System.IO.Path.GetFileName(path));
            File.Delete(target);
            File.Move(path, target);
            return new XElement(Types + element, "SUCCESS");
        }

        private static XElement List(string element, string item, System.Collections.Generic.IEnumerable<string> names) =>
            new XElement(Types + element, names.Select(n => new XElement(Types + item, n)));

        private string[] Names(string kind) =>
            Directory.GetFiles(Folder(kind)).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();

        private string Existing(string kind, string name)
        {
            var path = System.IO.Path.Combine(Folder(kind), System.IO.Path.GetFileName(name ?? string.Empty));
            if (name == null || name.Trim().Length == 0 || !(File.Exists(path) || Directory.Exists(path)))
            {
                throw new SoapFault("ERR_FILE_NOT_FOUND");
            }

            return path;
        }

        private string Folder(string kind)
        {
            var folder = System.IO.Path.Combine(DataFolder, kind);
            Directory.CreateDirectory(folder);
            return folder;
        }

        private sealed class SoapFault : Exception
        {
            public SoapFault(string code) : base(code)
            {
            }
        }
    }
}
