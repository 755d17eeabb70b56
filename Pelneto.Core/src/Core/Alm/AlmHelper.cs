/*
 * Builds request addresses for the two Legion Manager services. A base URI is taken from an
 * environment variable, or from a built-in default when that variable is unset. CreateUri then
 * appends a resource name whose form depends on the API version. Version 1.0.0 resources carry a
 * '.php' suffix and every other version has it stripped, so callers can pass either form.
 * String2AlmCategory turns text back into an AlmCategory and maps blank or unparseable input to
 * Unknown.
 */
using System;

using Pelneto.FailureHandling;

namespace Pelneto.Core.Alm
{
    /// <summary>
    /// Proizvodi Uri za Alm (Pelneto Legion Manager)
    /// </summary>
    public static class AlmHelper
    {
        public const string EnvCytaviaLegionBaseUri       = "CytaviaLegionBaseUri";
        public const string EnvAlaskaLegionBaseUri     = "AlaskaLegionBaseUri";
        public const string DefaultCytaviaAlmUri          = "https://alm.example/cytavia_legion/api_v7";
        public const string DefaultAlaskaAlmUri        = "https://alm.example/alaska_legion/api_v7";

        public const string AlmInfoResource            = "alm_info";
        public const string AlmAssetResource           = "asset";
        public const string AlmAssetInfoResource       = "asset_info";
        public const string AlmAssetsInfoResource      = "assets_info";
        public const string AlmAssetOkResource         = "asset_ok";
        public const string AlmPacketsResource         = "packets";
        public const string AlmPacketDetailsResource   = "packet_details";
        public const string AlmPacketDownloadResource  = "packet_download";
        public const string AlmPacketUpdateOkResource  = "packet_update_ok";
        public const string AlmProblemResource         = "problem";
        public const string AlmReviewResource          = "review";
        public const string AlmSettingsResource        = "manager_settings";
        public const string AlmStationInsertResource   = "stations_insert";

        public const string Version1extension          = ".php";
        public const string Version1                   = "1.0.0";
        public const string Version2                   = "2.0.0";

        public static Uri CytaviaAlmUri()
        {
            string? environmentUri = Environment.GetEnvironmentVariable(EnvCytaviaLegionBaseUri);
            // Whitespace-only values count as unset and fall through to the default; a non-blank
            // value that is not an absolute URI makes the Uri constructor throw.
            if (!string.IsNullOrWhiteSpace(environmentUri)) {
                return new Uri(environmentUri);
            }
            return new Uri(DefaultCytaviaAlmUri);
        }

        public static Uri AlaskaAlmUri()
        {
            string? environmentUri = Environment.GetEnvironmentVariable(EnvAlaskaLegionBaseUri);
            if (!string.IsNullOrWhiteSpace(environmentUri)) {
                return new Uri(environmentUri);
            }
            return new Uri(DefaultAlaskaAlmUri);
        }

        public static Result<Uri> CreateUri(Uri baseUri, string resource, string version=Version1)
        {
            string uriPath = baseUri.ToString();
            // Without the slash the resource would be glued onto the last segment, e.g.
            // '.../api_v7' + 'asset.php' would become '.../api_v7asset.php'.
            if (!uriPath.EndsWith("/")) {
                uriPath += "/";
            }
            // The result, including any failure, comes from WebHelper.CreateUri; this method only
            // joins the strings.
            return WebHelper.CreateUri(uriPath + GetResourceAddress(resource, version), "https");
        }

        public static string GetResourceAddress(string resource, string version=Version1)
        {
            // Example: ('asset', '1.0.0') gives 'asset.php'; ('asset.php', '1.0.0') is returned
            // unchanged; ('asset.php', '2.0.0') gives 'asset'.
            if (version == Version1) {
                if (!resource.EndsWith(Version1extension)) {
                    return resource + Version1extension;
                }
                return resource;
            }
            if (resource.EndsWith(Version1extension)) {
                return resource.Substring(0, resource.Length-Version1extension.Length);
            }
            return resource;
        }
        
        public static AlmCategory String2AlmCategory(string categories)
        {
            if (string.IsNullOrWhiteSpace(categories)) {
                return AlmCategory.Unknown;
            }
            // Enum.TryParse is case-sensitive here and also accepts numeric text, which parses
            // even when no member has that value.
            if (Enum.TryParse(categories, out AlmCategory x)) {
                return x;
            }
            return AlmCategory.Unknown;
        }
    }
}
