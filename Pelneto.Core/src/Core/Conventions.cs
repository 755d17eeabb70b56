/*
 * Shared constant text for several programs: build configuration names, legion names, and
 * framework monikers with dotted and undotted spellings for .NET 8 and 9. It also holds folder and
 * flag file names, station id parts, a custom HTTP header name and fixed identifiers.
 */
using System;

namespace Pelneto.Core
{
    /// <summary>
    /// Object with values that are used by multiple programs
    /// </summary>
    public static class Conventions
    {
        public const string AssemblyConfigurationDebug = "Debug";
        public const string AssemblyConfigurationRelease = "Release";

        /// <summary>
        /// DeployTechnology.net45 has the value 1, the member right after Unknown = 0.
        /// </summary>
        public const DeployTechnology DefaultNetFrameworkDeploy = DeployTechnology.net45;

        public const string LegionAlaska = "alaska";
        public const string LegionCytavia = "cytavia";

        public const string TechnologyUnknown = "Unknown";
        public const string TechnologyNet40 = "net40";
        public const string TechnologyNet45 = "net45";
        public const string TechnologyNet461 = "net461";
        public const string TechnologyNet47 = "net47";
        public const string TechnologyNet472 = "net472";
        public const string TechnologyNet48 = "net48";
        public const string TechnologyNet481 = "net481";
        /// <summary>
        /// net8.0 and net80 are two spellings of one target, as are net9.0 and net90; comparing
        /// against only one spelling misses the other.
        /// </summary>
        public const string TechnologyNet80 = "net8.0";
        public const string TechnologyNet80Synonym = "net80";
        public const string TechnologyNet90 = "net9.0";
        public const string TechnologyNet90Synonym = "net90";

        public const string NetFrameworkBuildNone = "None";
        public const string NetFrameworkBuildNet40 = "net40";
        public const string NetFrameworkBuildNet45 = "net45";

        public const string NullVersion = "0.0.0";

        public const string JalroNexTmpFolderExtension = ".z2";
        public const string TitleX86marker = ".x86.";

        public const string Company = "Pelneto";
        public const string WebSite = "https://www.vendor.example";
        public const string Copyright = "Copyright Pelneto d.o.o. Zagreb";

        public const string ServiceDisabledFileName = ".disabled";
        public const string ServiceRequestFileName = ".request";

        /// <summary>
        /// Station id parts join with "-"; the ids in TestConventions start with "x" plus this
        /// delimiter, as does the do-not-encrypt prefix.
        /// </summary>
        public const string StationIdDelimiter = "-";
        public const string NonUserStationIdPart0 = "x";
        public const string HistoryFolderName = "history";
        /// <summary>
        /// Resolves to history\data, a relative path with a backslash separator.
        /// </summary>
        public const string DefaultHistoryFolderForDl3 = HistoryFolderName + "\\data";
        public const string ParentPath = "..";

        public const string CustomCytaviaLegionHeader = "X-aplilegion";

        public const string TemporaryStationPrefix = "temp-";

        // Razlog ovoga je što ne želimo da se vlasnika sustava - "app_admin" access token na RMQ-u (od Odoo-a ) može koristiti neovlašteno
        public const string AppAdminUid = "bec603d0-7877-4c8b-b5e7-f3bf3811dea7";
    }
}
