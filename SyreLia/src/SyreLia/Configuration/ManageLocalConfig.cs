/*
 * Edits the local INI file and manages station ids. SimpleModifyIni writes station_id into
 * [common] and machine_guid into [manager] through IniModifier and returns its Result unchanged.
 * CreateNewStationId derives a replacement id, and IsTemporaryStationId recognises the "temp-"
 * prefix that the generator puts on ids made from nothing.
 */
using Pelneto.FailureHandling;
using Pelneto.Ini;
using Pelneto.Random;
using System.Collections.Generic;

namespace SyreLia.Configuration
{
    public static class ManageLocalConfig
    {
        /// <summary>
        /// Modify local config only with StationId and Machine GUID
        /// </summary>
        public static Result SimpleModifyIni(string fileName, string machineGuid, string stationId)
        {
            // Each dictionary lists only the keys to change, and sections are keyed by name with
            // an empty second part.
            var commonParams = new Dictionary<string, string>()
            {
                { "station_id", stationId },
            };
            var managerParams = new Dictionary<string, string>()
            {
                { "machine_guid", machineGuid },
            };

            var modifySections = new Dictionary<SectionDefinition, Dictionary<string, string>>()
            {
                {new SectionDefinition("common", string.Empty), commonParams},
                {new SectionDefinition("manager", string.Empty), managerParams},
            };

            var iniModifier = new IniModifier();
            Result result = iniModifier.SimpleModifyIni(fileName, modifySections);

            return result;
        }

        /// <summary>
        /// Create new StationId from the old one
        /// </summary>
        public static string CreateNewStationId(string originalStationId)
        {
            var rs = new RandomString();

            // A null, empty or whitespace id yields a temporary id: "temp-" plus 10 random
            // alphanumerics.
            if (string.IsNullOrWhiteSpace(originalStationId))
                return "temp-" + rs.GenerateAlphaNumericsPassword(DefaultConfiguration.NewStationIdRandomLength);

            // An existing id keeps its text and gains a suffix, so IsTemporaryStationId on the
            // result is true only if the original already began with "temp-".
            return originalStationId + "-" + rs.GenerateAlphaNumericsPassword(DefaultConfiguration.NewStationIdLastPartRandomLength);
        }

        /// <summary>
        /// Check if station id is temporary
        /// </summary>
        public static bool IsTemporaryStationId(string stationId)
        {
            // The check is case-sensitive, and a null stationId throws NullReferenceException.
            return stationId.StartsWith("temp-");
        }
    }
}
