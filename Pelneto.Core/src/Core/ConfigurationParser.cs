/*
 * Converts raw configuration strings into typed settings, mostly returning a default when the text
 * is blank or not recognised. Most getters first pass the text through GetString, which removes
 * one pair of matching outer quotes, so the parsing that follows sees only the inner text.
 * Enum-like settings are read either with Enum.TryParse or by matching the first character. List
 * settings split on the shared comma separator. The only state is that separator array, so the
 * methods can be called in any order.
 */
using System;
using Pelneto.Core.Types;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Pelneto.CezihSupport;
using Pelneto.Extensions;
using Pelneto.FileSystem;

namespace Pelneto.Core
{
    public static class ConfigurationParser
    {
        /// <summary>
        /// Non-blank text is converted with the ToDateTime extension. Blank text returns
        /// defaultValue, and so does text that is blank once its quotes are removed.
        /// </summary>
        public static DateTimeOffset GetDateTimeOffsetValue(string value,
            DateTimeOffset defaultValue = default(DateTimeOffset))
        {
            value = GetString(value);

            if (!string.IsNullOrWhiteSpace(value))
            {
                return value.ToDateTime();
            }

            return defaultValue;
        }

        /// <summary>
        /// Only the exact lowercase text true gives true. True, 1 or yes give false rather than the
        /// default, which is used only for blank input.
        /// </summary>
        public static bool GetBoolValue(string value, bool defaultValue = false)
        {
            value = GetString(value);

            if (!string.IsNullOrWhiteSpace(value))
            {
                return "true" == value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Blank text, non-numeric text and numbers outside the int range all fail int.TryParse and
        /// return defaultValue. Quoted text such as "42" in double quotes parses to 42, because
        /// GetString removes the quotes first.
        /// </summary>
        public static int GetInt(string value, int defaultValue = 0)
        {
            value = GetString(value);

            if (!int.TryParse(value, out int parsedInt))
            {
                return defaultValue;
            }

            return parsedInt;
        }

        /// <summary>
        /// Follows the same rules as GetInt, over the long range.
        /// </summary>
        public static long GetLong(string value, long defaultValue = 0)
        {
            value = GetString(value);

            if (!long.TryParse(value, out long parsedValue))
            {
                return defaultValue;
            }

            return parsedValue;
        }

        /// <summary>
        /// Removes at most one pair of matching outer quotes, either double or single; mixed quotes
        /// are left as written. For example, "abc" in double quotes gives abc, while a pair of
        /// quotes around only spaces is blank after stripping and returns defaultValue. The inner
        /// text is not trimmed.
        /// </summary>
        public static string GetString(string value, string defaultValue = "")
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            if (value.StartsWith("\"", StringComparison.Ordinal) && value.EndsWith("\"", StringComparison.Ordinal))
            {
                value = value.Substring(1, value.Length - 2);
            }
            else if (value.StartsWith("\'", StringComparison.Ordinal) && value.EndsWith("\'", StringComparison.Ordinal))
            {
                value = value.Substring(1, value.Length - 2);
            }

            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Blank text returns defaultValue unchanged, so defaults are never run through folder
        /// replacement or variable expansion.
        /// </summary>
        public static string GetPath(string value, string defaultValue = "")
        {
            value = GetString(value);
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            // Special-folder replacement runs before Environment.ExpandEnvironmentVariables. That
            // call replaces each %NAME% token with the variable's value and leaves unknown tokens
            // as written.
            value = value.ReplaceSpecialFolders();
            return Environment.ExpandEnvironmentVariables(value);
        }

        /// <summary>
        /// Accepts either a level name or its number. Name lookup is case-sensitive: Warning misses
        /// the dictionary, fails int parsing and falls back to the default. Both 2 and warning give
        /// 2, while 9 is outside 0 to 7 and gives the default, 3 for info.
        /// </summary>
        public static int GetLogLevel(string value, string defaultValue = "info")
        {
            value = GetString(value);
            var levels = new Dictionary<string, int>
            {
                ["nothing"] = 0,
                ["error"] = 1,
                ["warning"] = 2,
                ["info"] = 3,
                ["debug"] = 4,
                ["ping"] = 5,
                ["debug2"] = 6,
                ["debug3"] = 7
            };

            if (levels.TryGetValue(value, out int currentLogLevel))
            {
                return currentLogLevel;
            }

            if (int.TryParse(value, out int level) && levels.ContainsValue(level))
            {
                return level;
            }

            // defaultValue must be one of the dictionary's names; any other value makes the
            // indexer throw KeyNotFoundException.
            return levels[defaultValue];
        }

        public static Legion GetLegion(string value, Legion defaultValue = Legion.cytavia)
        {
            value = GetString(value);

            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            // Enum.TryParse is called without ignoreCase, so the text must match the member name's
            // case.
            if (!Enum.TryParse(value, out Legion legion))
            {
                return defaultValue;
            }

            return legion;
        }

        /// <summary>
        /// Only the first character decides, compared case-sensitively: production gives p and cert
        /// gives c, while P or x give defaultValue. The text is not passed through GetString, so a
        /// leading quote also gives the default.
        /// </summary>
        public static string GetEnvironment(string environment, string defaultValue = "p")
        {
            if (string.IsNullOrWhiteSpace(environment))
            {
                return defaultValue;
            }

            var environments = new List<string> { "p", "c" };
            
            environment = environment.Substring(0, 1); // cijeli ULR bi trebao biti u env, pa filteri:
            
            if (!environments.Contains(environment))
            {
                return defaultValue;
            }

            return environment;
        }

        /// <summary>
        /// Blank input returns defaultValue. Any other text whose first character is not c maps to
        /// production, whatever defaultValue is.
        /// </summary>
        public static RuntimeEnvironment GetRuntimeEnvironment(string environment,
            RuntimeEnvironment defaultValue = RuntimeEnvironment.production)
        {
            if (string.IsNullOrWhiteSpace(environment))
            {
                return defaultValue;
            }

            environment = environment.Substring(0, 1); // cijeli ULR bi trebao biti u env, pa filteri:

            switch (environment)
            {
                case "p":
                    return RuntimeEnvironment.production;
                case "c":
                    return RuntimeEnvironment.certification;
                default:
                    return RuntimeEnvironment.production;
            }
        }

        /// <summary>
        /// Reverses the string overload: production gives p, certification gives c and None gives
        /// an empty string. Any other member gives the first letter of its name.
        /// </summary>
        public static string GetRuntimeEnvironment(RuntimeEnvironment runtimeEnvironment)
        {
            switch (runtimeEnvironment)
            {
                case RuntimeEnvironment.None:
                    return string.Empty;
                case RuntimeEnvironment.production:
                    return "p";
                case RuntimeEnvironment.certification:
                    return "c";
                default:
                    return runtimeEnvironment.ToString().Substring(0, 1);
            }
        }

        /// <summary>
        /// Reduces the text to its first letter in upper case, so cisco becomes C. Blank text, or
        /// any letter other than I, C and A, becomes I.
        /// </summary>
        public static string GetVpnCheck(string vpnCheck)
        {
            if (string.IsNullOrWhiteSpace(vpnCheck))
            {
                return "I";
            }

            vpnCheck = vpnCheck.Substring(0, 1).ToUpperInvariant();

            var vpnChecks = new List<string> { "I", "C", "A" };

            if (!vpnChecks.Contains(vpnCheck))
            {
                return "I";
            }

            return vpnCheck;
        }

        /// <summary>
        /// With no runtime environment, the result is Unknown whatever the text says. Otherwise the
        /// upper-cased first letter picks AnyConnect for A and CiscoVPN for C. I, the fallback of
        /// GetVpnCheck, and every other letter map to Unknown.
        /// </summary>
        public static CezihVpn GetCezihVpn(string vpnCheck,
            RuntimeEnvironment runtimeEnvironment)
        {
            if (runtimeEnvironment == RuntimeEnvironment.None)
            {
                return CezihVpn.Unknown;
            }

            if (string.IsNullOrWhiteSpace(vpnCheck))
            {
                return CezihVpn.Unknown;
            }
            vpnCheck = vpnCheck.Substring(0, 1).ToUpperInvariant();
            switch (vpnCheck)
            {
                case "A":
                    return CezihVpn.AnyConnect;
                case "C":
                    return CezihVpn.CiscoVPN;
                default:
                    return CezihVpn.Unknown;
            }
        }

        /// <summary>
        /// One TimePeriod instance is reused. If the configured text fails to parse, the same
        /// instance is parsed again from defaultValue, that second result is not checked, and the
        /// instance is returned.
        /// </summary>
        public static ITimePeriod GetTimePeriod(string value, string defaultValue = "03:00/06:00")
        {
            value = GetString(value);

            var timePeriod = new TimePeriod();

            if (timePeriod.TryParse(value))
            {
                return timePeriod;
            }

            timePeriod.TryParse(defaultValue);
            return timePeriod;
        }

        public static DeployTechnology GetDeployTechnology(string value,
            DeployTechnology defaultValue = DeployTechnology.Unknown)
        {
            value = GetString(value);

            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            // Passing ignoreCase true makes name matching case-insensitive; unknown names return
            // defaultValue.
            if (!Enum.TryParse(value, true, out DeployTechnology deployTechnology))
            {
                return defaultValue;
            }

            return deployTechnology;
        }
        
        /// <summary>
        /// Reads the update policy enum with the same case-insensitive parsing as
        /// GetDeployTechnology.
        /// </summary>
        public static CytaviaUpdateNetFrameworkPolicy GetUpdateNetFrameworkPolicy(string value,
            CytaviaUpdateNetFrameworkPolicy defaultValue = CytaviaUpdateNetFrameworkPolicy.None)
        {
            value = GetString(value);

            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            if (!Enum.TryParse(value, true, out CytaviaUpdateNetFrameworkPolicy updateNetFrameworkPolicy))
            {
                return defaultValue;
            }
            
            return updateNetFrameworkPolicy;
        }

        /// <summary>
        /// Comma separator shared by the list and flag parsers below.
        /// </summary>
        private static readonly char[] s_separator = { ',' };

        /// <summary>
        /// Splits on commas, removes quotes from each item with GetString, drops blank items and
        /// trims the rest. For example, a,"b",,c gives a, b and c. The result is never null: an
        /// empty result falls back to defaultValue, or to a new empty list when defaultValue is
        /// null.
        /// </summary>
        public static List<string> GetSequence(string value, List<string> defaultValue = null)
        {
            value = GetString(value);
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue ?? new List<string>();
            }

            var list = new List<string>();
            foreach (string updatePacket in new List<string>(value.Split(s_separator)))
            {
                // Quotes are removed before trimming, so an item that starts with a space before
                // its quote keeps the quote.
                string sanitizedPacket = GetString(updatePacket);
                if (string.IsNullOrWhiteSpace(sanitizedPacket))
                {
                    continue;
                }

                list.Add(sanitizedPacket.Trim());
            }

            return list.Count > 0 ? list : defaultValue ?? new List<string>();
        }
        
        /// <summary>
        /// Removes every space before splitting and matches names case-insensitively. Unknown names
        /// are dropped without notice, and order and duplicates are kept. Unlike GetSequence, blank
        /// or wholly unrecognised input returns defaultValue as given, which may be null.
        /// </summary>
        public static List<CytaviaUpdatePacket> GetUpdateSequence(string value, List<CytaviaUpdatePacket> defaultValue = null)
        {
            value = GetString(value);
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            value = value.Replace(" ", string.Empty);
            var list = new List<CytaviaUpdatePacket>();
            var updatePackets = new List<string>(value.Split(s_separator));
            foreach (string updatePacket in updatePackets)
            {
                if (Enum.TryParse(updatePacket, true, out CytaviaUpdatePacket packet))
                {
                    list.Add(packet);
                }
            }

            return list.Count > 0 ? list : defaultValue;
        }

        /// <summary>
        /// Parses names the same way as GetUpdateSequence but never returns an empty list; blank
        /// text gives a list holding only VallaNia.
        /// </summary>
        public static List<CytaviaService> GetStartSequence(string value)
        {
            value = GetString(value);
            if (string.IsNullOrWhiteSpace(value))
            {
                return new List<CytaviaService> { CytaviaService.VallaNia };
            }

            value = value.Replace(" ", string.Empty);
            var list = new List<CytaviaService>();
            var services = new List<string>(value.Split(s_separator));
            foreach (string service in services)
            {
                if (Enum.TryParse(service, true, out CytaviaService srv))
                {
                    list.Add(srv);
                }
            }

            // VallaNia is always present; it is added at the end unless the configuration
            // already places it.
            if (!list.Contains(CytaviaService.VallaNia))
            {
                list.Add(CytaviaService.VallaNia);
            }

            return list;
        }

        public static SmartCardType GetSmartCardType(string value,
            SmartCardType defaultValue = SmartCardType.OldCezihCard)
        {
            value = GetString(value);
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            // As in GetBoolValue, only the exact text true selects AkdshCard. Any other non-blank
            // text selects OldCezihCard, and only blank text uses defaultValue.
            return "true" == value ? SmartCardType.AkdshCard : SmartCardType.OldCezihCard;
        }

        /// <summary>
        /// Applies the same mapping to a flag that is already parsed.
        /// </summary>
        public static SmartCardType GetSmartCardType(bool value)
        {
            return !value ? SmartCardType.OldCezihCard : SmartCardType.AkdshCard;
        }

        public static int GetInternetTransferSpeed(int value, int defaultValue = 256)
        {
            // Only negative values are replaced; zero is returned as it is.
            if (value < 0)
            {
                return defaultValue;
            }

            return value;
        }

        public static int GetMaxContentSize(int value, int defaultValue = 50)
        {
            // int overflow, hvata limit do 1024GB
            const int kilo = 1024;
            // The result is the size times 1024, and a negative value uses the default instead, so
            // with the default of 50 the result is 51200.
            if (value < 0)
            {
                return defaultValue * kilo;
            }

            return value * kilo;
        }

        public static string CreateZmqAddress(string address, string defaultHost = "127.0.0.1")
        {
            if (!address.Contains(":"))
            {
                return $"{defaultHost}:{address}";
            }

            return address;
        }

        /// <summary>
        /// Parses each comma-separated name case-insensitively and ORs it into the result, so two
        /// recognised names give both flags combined. Empty entries are removed by the split,
        /// unknown names are skipped, and blank input gives None.
        /// </summary>
        public static StartRequirementEnum GetStartRequirement(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return StartRequirementEnum.None;

            // The blank check runs before quotes are removed, so text that is only a pair of
            // quotes reaches here, becomes an empty string and ends as None.
            value = GetString(value);
            StartRequirementEnum ret = StartRequirementEnum.None;

            var vals = value.Split(s_separator, StringSplitOptions.RemoveEmptyEntries);

            foreach (var v in vals)
            {
                try
                {
                    if (Enum.TryParse(v, true, out StartRequirementEnum s))
                    {
                        ret |= s;
                    }
                }
                catch (ArgumentException) { }
            }

            return ret;
        }
    }
}
