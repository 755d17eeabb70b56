/*
 * Holds build identifiers as const strings, which the compiler copies into every referencing
 * assembly, so those assemblies keep the old values until they are rebuilt.
 */
using JetBrains.Annotations;
using System;

namespace Pelneto.CezihCard.Properties
{
    /// <summary>
    /// Contains assembly info
    /// </summary>
    [PublicAPI]
    public static class CezihCardDll
    {
        public const string Title = "Pelneto.CezihCard.x86.net48";
        public const string Version = "25.02.03";

        public const string InformationalVersion = "25.02.03";

        public const string Semver = "25.02.03+Branch.main.Sha.e6258b0a7fc2b490f48d688896b41c901a739e25";
    }
}
