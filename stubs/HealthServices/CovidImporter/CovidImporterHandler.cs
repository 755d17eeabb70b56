// Stand-in for the COVID-19 test importer (SOAP 1.1, ImportTesta). It checks the test's fields,
// keeps each accepted test as <oznakaTesta>.xml and answers Odgovor{Greska, Poruka}: an error for a
// missing field, a result dated before the day of the test, or a test mark it already holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml.Linq;

namespace HealthServices
{
    public sealed class CovidImporterHandler : ServiceHandler
    {
        private static readonly XNamespace Ns = "https://ezdravstveno.hzzo.hr/Covid-19/Importer";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        public override string Path => "/COVID-19/Importer.asmx";

        public override void Handle(HealthRequest request, HealthResponse response)
        {
            var test = XDocument.Parse(request.BodyText).Descendants(Ns + "test").Single();
            string F(string name) => (string)test.Element(Ns + name) ?? "";
            var errors = new List<string>();
            foreach (var field in new[] { "oznakaTesta", "dzusiftest", "osime", "osprezime", "osdrz" })
                if (F(field).Trim() == "") errors.Add("nedostaje " + field);
            if (F("osmbo") == "" && F("osoib") == "") errors.Add("nedostaje osmbo ili osoib");
            if (DateTime.Parse(F("datrez")).Date < DateTime.Parse(F("dattest")).Date) errors.Add("datrez je prije dattest");
            var file = System.IO.Path.Combine(DataFolder, F("oznakaTesta") + ".xml");
            if (errors.Count == 0 && File.Exists(file)) errors.Add("test " + F("oznakaTesta") + " je već uvezen");
            if (errors.Count == 0) test.Save(file);

            var poruka = errors.Count == 0 ? "test " + F("oznakaTesta") + " uvezen, rezultat " + F("rez") : string.Join("; ", errors);
            response.SetText(
                $"<s:Envelope xmlns:s=\"{Soap}\"><s:Body><ImportTestaResponse xmlns=\"{Ns}\"><ImportTestaResult>" +
                $"<Greska>{(errors.Count > 0 ? "true" : "false")}</Greska><Poruka>{SecurityElement.Escape(poruka)}</Poruka>" +
                "</ImportTestaResult></ImportTestaResponse></s:Body></s:Envelope>", "text/xml; charset=utf-8");
        }
    }
}
