// Stand-in for HZZO's InfoOthers service (supplementary insurance of other insurers; WCF, SOAP 1.2 with
// WS-Addressing; the message security header is not checked). It holds the policies as
// <data>/InfoOthers/<insurer code>_<OIB>.xml: <Polica><BrojKartice/><VrijediOd/><VrijediDo/></Polica>
// (dates yyyy-MM-dd). DohvatiOthers/DohvatiOthersNaDan answer the status on today/the day asked;
// AutorizacijaOthers stores the charge as aut/<code>.xml and answers the code; StornoOthers cancels
// the charge with that code. Errors are the service's faults (GreskaNeprepoznatiBrojKartice, ...).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace HealthServices
{
    public sealed class InfoOthersHandler : ServiceHandler
    {
        private static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";
        private static readonly XNamespace Wsa = "http://www.w3.org/2005/08/addressing";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";
        private static readonly XNamespace Svc = "http://schemas.datacontract.org/2004/07/SvcInfoOthers";

        public override string Path => "/InfoOthers";

        public override void Handle(HealthRequest request, HealthResponse response)
        {
            var envelope = XDocument.Parse(request.BodyText).Root;
            var messageId = envelope.Descendants(Wsa + "MessageID").FirstOrDefault()?.Value;
            var call = envelope.Element(Soap + "Body").Elements().First();
            var op = call.Name.LocalName;
            string Arg(string name) => call.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value ?? "";
            var policyFile = System.IO.Path.Combine(DataFolder, Arg("osiguravateljsifra") + "_" + Arg("pacijentoib") + ".xml");
            var policy = File.Exists(policyFile) ? XElement.Load(policyFile) : null;
            bool ValidOn(string day) => policy != null && string.CompareOrdinal((string)policy.Element("VrijediOd"), day) <= 0 &&
                                        string.CompareOrdinal((string)policy.Element("VrijediDo"), day) >= 0;
            var autFolder = System.IO.Path.Combine(DataFolder, "aut");
            Directory.CreateDirectory(autFolder);
            XElement[] result;
            switch (op)
            {
                case "DohvatiOthers":
                case "DohvatiOthersNaDan":
                    var day = op == "DohvatiOthers" ? DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : Arg("dan").Substring(0, 10);
                    result = new[] { Field("Osiguran", ValidOn(day) ? "true" : "false"), Field("OsiguravateljSifra", Arg("osiguravateljsifra")),
                        Field("PacijentOib", Arg("pacijentoib")), Field("VrijediDo", policy == null ? null : (string)policy.Element("VrijediDo") + "T00:00:00") };
                    break;
                case "AutorizacijaOthers":
                    if (policy == null || (string)policy.Element("BrojKartice") != Arg("brojkartice"))
                    {
                        Fault(response, messageId, op, "GreskaNeprepoznatiBrojKartice", "Nepoznata kartica " + Arg("brojkartice"));
                        return;
                    }
                    var valid = ValidOn(Arg("dattrosak").Substring(0, 10));
                    var code = valid ? Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant() : "";
                    if (valid)
                    {
                        new XElement("Autorizacija", call.Elements().Select(e => new XElement(e.Name.LocalName, e.Value)))
                            .Save(System.IO.Path.Combine(autFolder, code + ".xml"));
                    }
                    result = new[] { Field("AutKod", code), Field("Autorizirano", valid ? "true" : "false"), Field("Poruka", valid ? "" : "Polica ne vrijedi na dan troška") };
                    break;
                case "StornoOthers":
                    var autFile = System.IO.Path.Combine(autFolder, System.IO.Path.GetFileName(Arg("autkod")) + ".xml");
                    var aut = File.Exists(autFile) ? XElement.Load(autFile) : null;
                    if (aut == null || new[] { "osiguravateljsifra", "pacijentoib", "brojkartice", "transiznos" }.Any(f => (string)aut.Element(f) != Arg(f)))
                    {
                        Fault(response, messageId, op, "GreskaNeprepoznataTransakcija", "Nepoznata transakcija " + Arg("autkod"));
                        return;
                    }
                    var first = aut.Element("Storno") == null;
                    aut.Add(new XElement("Storno", DateTime.Now.ToString("s", CultureInfo.InvariantCulture)));
                    if (first) aut.Save(autFile);
                    result = new[] { Field("AutKod", Arg("autkod")), Field("Poruka", first ? "" : "Transakcija je već stornirana"), Field("Stornirano", first ? "true" : "false") };
                    break;
                default:
                    Fault(response, messageId, op, "GreskaPogresniParametri", "Nepoznata operacija " + op);
                    return;
            }

            Envelope(response, 200, "http://tempuri.org/IInfoOthers/" + op + "Response", messageId,
                new XElement(Tempuri + (op + "Response"), new XElement(Tempuri + (op + "Result"), new XAttribute(XNamespace.Xmlns + "a", Svc), result)));
        }

        private static XElement Field(string name, string value) =>
            value == null ? new XElement(Svc + name, new XAttribute(XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance") + "nil", "true")) : new XElement(Svc + name, value);

        private static void Fault(HealthResponse response, string messageId, string op, string fault, string message)
        {
            Envelope(response, 500, "http://tempuri.org/IInfoOthers/" + op + fault + "Fault", messageId, new XElement(Soap + "Fault",
                new XElement(Soap + "Code", new XElement(Soap + "Value", "s:Sender")),
                new XElement(Soap + "Reason", new XElement(Soap + "Text", new XAttribute(XNamespace.Xml + "lang", "hr"), message)),
                new XElement(Soap + "Detail", new XElement(Svc + fault, new XElement(Svc + "Poruka", message)))));
        }

        private static void Envelope(HealthResponse response, int status, string action, string relatesTo, XElement body)
        {
            response.Status = status;
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XAttribute(XNamespace.Xmlns + "wsa", Wsa),
                new XElement(Soap + "Header", new XElement(Wsa + "Action", new XAttribute(Soap + "mustUnderstand", "1"), action),
                    relatesTo == null ? null : new XElement(Wsa + "RelatesTo", relatesTo)),
                new XElement(Soap + "Body", body));
            response.SetText(envelope.ToString(SaveOptions.DisableFormatting), "application/soap+xml; charset=utf-8");
        }
    }
}
