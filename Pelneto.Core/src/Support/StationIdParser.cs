/*
 * Derives names from dash-separated station identifiers and returns Result values instead of
 * throwing. In both methods, blank input or an identifier with fewer than two parts yields a
 * failed Result.
 */
using System;
using System.Linq;
using Pelneto.FailureHandling;

namespace Pelneto.Support
{
    public static class StationIdParser
    {
        /// <summary>
        /// Primjer:
        /// dl-bg-br-2r za dl vraća dl
        /// x-bg-dl-7r za x vraća x-bg
        /// </summary>
        public static Result<string> GetOuName(string stationId)
        {
            if (string.IsNullOrWhiteSpace(stationId))
            {
                return Result.Fail<string>("StationId mora biti naveden");
            }

            // Splitting keeps empty segments, so "a-" yields two parts, "a" and an empty one, and
            // passes the length check.
            var parts = stationId.Split(new[] { "-" }, StringSplitOptions.None);

            if (parts.Length < 2)
            {
                return Result.Fail<string>($"StationId mora imati minimum 2 dijela odvojena '-' delimiterom ('{ stationId }')");
            }

            // Only a first segment exactly equal to "x" (case-sensitive) takes the two-segment
            // form.
            if (parts[0] == "x")
            {
                return Result.Ok<string>(parts[0] + "-" + parts[1]);
            }

            return Result.Ok<string>(parts[0]);
        }

        public static Result<string> GetNameWoLastPart(string stationId)
        {
            if (string.IsNullOrWhiteSpace(stationId))
            {
                return Result.Fail<string>("StationId mora biti naveden");
            }

            var parts = stationId.Split(new[] { "-" }, StringSplitOptions.None);

            if (parts.Length < 2)
            {
                return Result.Fail<string>($"StationId mora imati minimum 2 dijela odvojena '-' delimiterom ('{ stationId }')");
            }

            // Drops only the final segment. For example, "dl-bg-br-2r" splits into dl, bg, br and
            // 2r, and the first three are joined back as "dl-bg-br". A two-part id keeps just its
            // first part.
            return Result.Ok<string>(string.Join("-", parts, 0, parts.Length - 1));
        }
    }
}
