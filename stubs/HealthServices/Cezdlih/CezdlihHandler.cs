// Stand-in for the CEZDLIH logistics service and the eVac service (SOAP 1.2, namespace
// http://www.cezdlih.hr/CEZDLIH/WebServices). Each request document is kept as
// <operation>/<PorukaID>.xml; the answer carries the request's PorukaID and the times in its header
// and status 1 (received), or status 0 with an error for a PorukaID it already holds.
// PreuzimanjeOtpremnice answers the received Otpremnica of that order, PreuzimanjePlanaImunizacije the
// plan received (SlanjePlanaImunizacije) for that institution and year, UpitOCijepnomKartonuOsobe the
// person's data from the vaccinations it was told of.
// The WS-Security header of a request is not checked, and answers are unsigned (the client takes
// unsecured responses).
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace HealthServices
{
    public abstract class CezdlihService : ServiceHandler
    {
        private static readonly XNamespace Ns = "http://www.cezdlih.hr/CEZDLIH/WebServices";
        private static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";

        public override void Handle(HealthRequest request, HealthResponse response)
        {
            var operation = XDocument.Parse(request.BodyText).Root.Element(Soap + "Body").Elements().First();
            var op = operation.Name.LocalName;
            var data = operation.Elements().First();
            // ObavijestONedolazak..., PrijavaNuspojave... and the eVac operations name it identifikatorZahtjev.
            var header = data.Element(Ns + "IdentifikatorZahtjev") ?? data.Element(Ns + "identifikatorZahtjev");
            var porukaId = (string)header?.Element(Ns + "PorukaID") ?? "";
            var folder = Directory.CreateDirectory(System.IO.Path.Combine(DataFolder, op)).FullName;
            var file = System.IO.Path.Combine(folder, porukaId + ".xml");
            var duplicate = File.Exists(file);
            if (!duplicate)
                data.Save(file);

            var now = DateTime.Now.ToString("s");
            var result = new XElement(Ns + (op + "Result"),
                new XElement(Ns + HeaderName(op), new XElement(Ns + "PorukaID", porukaId),
                    new XElement(Ns + "VrijemeSlanja", now), new XElement(Ns + "VrijemeZaprimanjaZahtjeva", (string)header?.Element(Ns + "VrijemeSlanja") ?? now)));
            if (op == "PreuzimanjeOtpremnice")
                result.Add(Otpremnica((string)data.Element(Ns + "BrojNarudzbenice"), (string)data.Element(Ns + "SifraUstanove")));
            else if (op == "PreuzimanjePlanaImunizacije")
                result.Add(new XElement(Ns + "GodinuZaKojuSeTraziPlan", (string)data.Element(Ns + "Godina")),
                    Plan((string)data.Element(Ns + "SifraUstanove"), (string)data.Element(Ns + "Godina")));
            else if (op == "UpitOCijepnomKartonuOsobe")
                result.Add(Osoba(data.Descendants().Where(e => !e.HasElements).Select(e => e.Value).ToArray()));
            if (op != "PreuzimanjeOtpremnice" && op != "PreuzimanjePlanaImunizacije")
                result.Add(new XElement(Ns + (op == "SlanjeLager" || op == "SlanjePrimke" ? "StatusOdgovor" : "StatusOdgovora"), duplicate ? 0 : 1));
            if (duplicate)
                result.Add(new XElement(Ns + "ListaGresaka", new XElement(Ns + "Greske",
                    new XElement(Ns + "SifraGreske", "DUPLIKAT"), new XElement(Ns + "NazivGreske", "poruka " + porukaId + " je već zaprimljena"))));

            response.SetText(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap),
                new XElement(Soap + "Body", new XElement(Ns + (op + "Response"), result))).ToString(SaveOptions.DisableFormatting),
                "application/soap+xml; charset=utf-8");
        }

        private static string HeaderName(string op)
        {
            switch (op)
            {
                case "PreuzimanjeOtpremnice": return "Identifikator";
                case "ObavijestONedolazakNaCijepljenje":
                case "PrijavaNuspojaveCijepljenja":
                case "ObavijestOCijepljenje":
                case "OtkazivanjeObavijestOCijepljenje":
                case "UpitOCijepnomKartonuOsobe": return "identifikatorOdgovor";
                default: return "IdentifikatorOdgovor";
            }
        }

        /// <summary>The Otpremnica sent (SlanjeOtpremnice) for that order to that institution, in the answer's terms.</summary>
        private XElement Otpremnica(string brojNarudzbenice, string sifraUstanove)
        {
            var sent = Stored("SlanjeOtpremnice").FirstOrDefault(o =>
                (string)o.Element(Ns + "BrojNarudzbenice") == brojNarudzbenice && (string)o.Element(Ns + "SifraUstanovePrimatelja") == sifraUstanove);
            if (sent == null)
                return null;
            XElement F(string name, string from) => new XElement(Ns + name, (string)sent.Element(Ns + from));
            return new XElement(Ns + "Otpremnice",
                F("HZZOSifraPosiljatelja", "SifraUstanovePosiljatelja"), F("HZZOSifraNarucitelja", "SifraUstanovePrimatelja"),
                F("Skladiste", "PodaciOSkladistuNaKojeSeIzdaje"), F("LokacijaSkladista", "PodaciOLokacijiSkladista"),
                F("SkladistePosiljatelja", "PodaciOSkladistuSKojeSeIzdaje"), F("BrojNarudzbenice", "BrojNarudzbenice"),
                F("BrojOtpremnice", "BrojOtpremnice"), F("DatumOtpremnice", "DatumOtpremnice"), F("DatumDostave", "PlaniraniDatumDostave"),
                new XElement(Ns + "PopisIzdanihCjepiva", sent.Element(Ns + "PopisIzdanihCjepiva")?.Elements().Select(c =>
                    new XElement(Ns + "PreuzimanjeOtpremniceOdgovorOtpremnicaPopisIzdanihCjepiva", c.Elements()))));
        }

        /// <summary>The last plan sent (SlanjePlanaImunizacije) by that institution for that year, in the answer's terms.</summary>
        private XElement[] Plan(string sifraUstanove, string godina)
        {
            var plan = Stored("SlanjePlanaImunizacije").LastOrDefault(p =>
                (string)p.Element(Ns + "SifraUstanove") == sifraUstanove && (string)p.Element(Ns + "GodinuZaKojuSeTraziPlan") == godina);
            if (plan == null)
                return null;
            return new[] { plan.Element(Ns + "DatumDoKadaTrebaPoslatiIspunjeniPlan"),
                new XElement(Ns + "GrupaCjepiva", plan.Element(Ns + "GrupaCjepiva")?.Elements(Ns + "Cjepivo").Select(c =>
                    new XElement(Ns + "Cjepivo", c.Element(Ns + "SifraGrupeCjepiva"), c.Element(Ns + "Napomena")))) };
        }

        /// <summary>The person's data (CijepljenaOsoba) from the last vaccination notice (ObavijestOCijepljenje) that names one of the ids asked.</summary>
        private XElement Osoba(string[] ids)
        {
            var osoba = Stored("ObavijestOCijepljenje").Select(o => o.Element(Ns + "CijepljenaOsoba"))
                .LastOrDefault(p => p != null && p.Descendants().Any(e => !e.HasElements && e.Value != "" && ids.Contains(e.Value)));
            return osoba == null ? null : new XElement(Ns + "OsobniPodaci", osoba.Nodes());
        }

        private XElement[] Stored(string op)
        {
            var folder = System.IO.Path.Combine(DataFolder, op);
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.xml").OrderBy(File.GetLastWriteTimeUtc).Select(f => XElement.Load(f)).ToArray()
                : new XElement[0];
        }
    }

    public sealed class CezdlihHandler : CezdlihService
    {
        public override string Path => "/cezdlih";
    }

    public sealed class EVacHandler : CezdlihService
    {
        public override string Path => "/evac";
    }
}
