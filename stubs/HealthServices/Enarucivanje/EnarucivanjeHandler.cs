// Stand-in for the e-Narucivanje service's list of booked patients. A POST of a booking (JSON object
// with sifraUstanove, sifraPunkta, datumTermina and the patient's fields) adds it to what the service
// holds (bookings.json); GET ?sifraUstanove=&sifraPunkta=&apiKey=&datumTermina=yyyy-MM-dd answers
// {data, isSuccessful, errorDescription} with the bookings of that institution, point and day.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HealthServices
{
    public sealed class EnarucivanjeHandler : ServiceHandler
    {
        public override string Path => "/DohvatListeNarucenihPacijenata";

        private string Bookings => System.IO.Path.Combine(DataFolder, "bookings.json");

        public override void Handle(HealthRequest request, HealthResponse response)
        {
            var bookings = File.Exists(Bookings) ? (JArray)Parse(File.ReadAllText(Bookings)) : new JArray();
            if (request.Method == "POST")
            {
                bookings.Add(Parse(request.BodyText));
                File.WriteAllText(Bookings, bookings.ToString());
                response.Status = 201;
                response.SetText("{}", "application/json");
                return;
            }

            var q = request.Query;
            var answer = new JObject();
            if (string.IsNullOrEmpty(q["apiKey"]) || string.IsNullOrEmpty(q["sifraUstanove"]) ||
                !DateTime.TryParse(q["datumTermina"], out var day))
            {
                answer["isSuccessful"] = false;
                answer["errorDescription"] = "apiKey, sifraUstanove i datumTermina su obavezni";
            }
            else
            {
                answer["data"] = new JArray(bookings.Where(b =>
                    (string)b["sifraUstanove"] == q["sifraUstanove"] &&
                    (string.IsNullOrEmpty(q["sifraPunkta"]) || (string)b["sifraPunkta"] == q["sifraPunkta"]) &&
                    DateTimeOffset.Parse((string)b["datumTermina"]).Date == day.Date));
                answer["isSuccessful"] = true;
                answer["errorDescription"] = null;
            }

            response.SetText(answer.ToString(Formatting.None), "application/json");
        }

        /// <summary>Dates are kept as the text they came in.</summary>
        private static JToken Parse(string json) =>
            JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });
    }
}
