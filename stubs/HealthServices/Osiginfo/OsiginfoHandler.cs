// Stand-in for HZZO's osiginfo web service (SOAP 1.1, document/literal), answering from the insured
// persons it holds: one file <data>/osiginfo-3/<MBO>.xml per person, an <Osoba> element with MBO,
// OIB, Ime, Prezime, DatumRodjenja, FLID, ID, OsnovnoOsiguranje, DopunskoOsiguranje, VrijediDo,
// <Pomagala><Pomagalo>code</Pomagalo>...</Pomagala> (aids already issued) and
// <Glavarine><Glavarina>Djelatnost, SifraLijecnika, Lijecnik, DatumOd, DatumDo</Glavarina>...</Glavarine>.
// A person it does not hold is a SOAP fault with detail.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace HealthServices
{
    public sealed class OsiginfoHandler : ServiceHandler
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = "http://ws.cezih.hr/osiginfo";

        public override string Path => "/osiginfo-3";

        public override void Handle(HealthRequest request, HealthResponse response)
        {
            var call = XDocument.Parse(request.BodyText).Root.Element(Soap + "Body").Elements().First();
            var op = call.Name.LocalName;
            var arg = call.Elements().FirstOrDefault();
            var persons = Directory.GetFiles(DataFolder, "*.xml").Select(f => XElement.Load(f)).ToList();
            XElement result;
            if (op.StartsWith("osigInfoFor", StringComparison.Ordinal))
            {
                var found = persons.Where(p => Matches(p, arg)).ToList();
                if (found.Count == 0)
                {
                    Fault(response, "Osoba nije pronađena", "Nema osigurane osobe za " + arg?.Name.LocalName + " " + arg?.Value);
                    return;
                }
                result = new XElement(Ns + (op + "Result"), found.Select(p => Answer(p, "Osoba",
                    "MBO", "OIB", "Ime", "Prezime", "DatumRodjenja", "OsnovnoOsiguranje", "DopunskoOsiguranje", "VrijediDo")));
            }
            else
            {
                var mbo = Text(call, "MBO");
                var person = persons.FirstOrDefault(p => Text(p, "MBO") == mbo);
                if (person == null)
                {
                    Fault(response, "Osoba nije pronađena", "Nema osigurane osobe za MBO " + mbo);
                    return;
                }
                switch (op)
                {
                    case "orthopedicAidCheck":
                        var code = Text(call, "SifraPomagala");
                        var issued = person.Descendants().Any(e => e.Name.LocalName == "Pomagalo" && e.Value == code);
                        result = new XElement(Ns + "orthopedicAidCheckResult",
                            new XElement(Ns + "MBO", mbo), new XElement(Ns + "SifraPomagala", code),
                            new XElement(Ns + "Pravo", issued ? "false" : "true"),
                            new XElement(Ns + "Poruka", issued ? "Pomagalo " + code + " je već izdano" : ""));
                        break;
                    case "infoGlavarina":
                        var day = Text(call, "Datum") ?? DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        var rows = person.Descendants().Where(e => e.Name.LocalName == "Glavarina" &&
                            string.CompareOrdinal(Text(e, "DatumOd"), day) <= 0 &&
                            (string.IsNullOrEmpty(Text(e, "DatumDo")) || string.CompareOrdinal(Text(e, "DatumDo"), day) >= 0));
                        result = new XElement(Ns + "infoGlavarinaResult", rows.Select(g => Answer(g, "Glavarina",
                            "Djelatnost", "SifraLijecnika", "Lijecnik", "DatumOd", "DatumDo")));
                        break;
                    default:
                        Fault(response, "Nepoznata operacija " + op, "");
                        return;
                }
            }

            Envelope(response, 200, new XElement(Ns + (op + "Response"), result));
        }

        private static bool Matches(XElement person, XElement arg)
        {
            switch (arg?.Name.LocalName)
            {
                case "MBO": return Text(person, "MBO") == arg.Value;
                case "BrojOsiguraneOsobe": return Text(person, "FLID") == Text(arg, "FLID") && Text(person, "ID") == Text(arg, "ID");
                case "OpceInformacijeOPacijentu":
                    return string.Equals(Text(person, "Ime"), Text(arg, "Ime"), StringComparison.OrdinalIgnoreCase) &&
                           string.Equals(Text(person, "Prezime"), Text(arg, "Prezime"), StringComparison.OrdinalIgnoreCase) &&
                           Text(person, "DatumRodjenja") == Text(arg, "DatumRodjenja");
                default: return false;
            }
        }

        private static string Text(XElement e, string name) => e.Elements().FirstOrDefault(c => c.Name.LocalName == name)?.Value;

        private static XElement Answer(XElement source, string name, params string[] fields) =>
            new XElement(Ns + name, fields.Where(f => Text(source, f) != null).Select(f => new XElement(Ns + f, Text(source, f))));

        private static void Fault(HealthResponse response, string message, string detail)
        {
            Envelope(response, 500, new XElement(Soap + "Fault",
                new XElement("faultcode", "soap:Client"), new XElement("faultstring", message), new XElement("detail", detail)));
        }

        private static void Envelope(HealthResponse response, int status, XElement body)
        {
            response.Status = status;
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body));
            response.SetText(new XDeclaration("1.0", "utf-8", null) + envelope.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8");
        }
    }
}
