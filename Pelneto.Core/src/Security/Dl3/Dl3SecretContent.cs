/*
 * Converts between decrypted text and a key/value dictionary, one KEY=value pair per line split at
 * the first '='. Values may contain '=' but not a line feed. Deserialize upper-cases keys to match
 * the names in Dl3SecretConvention, and a later duplicate replaces an earlier one. Serialize trims
 * values and writes null as empty.
 */
using System;
using System.Collections.Generic;

namespace Pelneto.Security.Dl3
{
    public static class Dl3SecretContent
    {
        public static Dictionary<string, string> Deserialize(string decrypted)
        {
            var keyValuePairs = new Dictionary<string, string>();

            if(!string.IsNullOrWhiteSpace(decrypted))
            {
                var pairs = decrypted.Split('\n');

                foreach(var pair in pairs)
                {
                    var delimiter = pair.IndexOf(Dl3SecretConvention.KeyValueDelimiter, StringComparison.Ordinal);
                    // A line with no '=', or with '=' as its first character, has no key and is
                    // skipped.
                    if(delimiter <= 0)
                        continue;

                    var key = pair.Substring(0, delimiter).ToUpperInvariant();
                    var value = pair.Substring(delimiter + 1);
                    keyValuePairs[key] = value;
                }
            }

            return keyValuePairs;
        }

        public static string Serialize(Dictionary<string,string> content)
        {
            if(content == null)
                return string.Empty;

            var items = new List<string>();

            foreach(var keyValuePair in content)
            {
                var v = keyValuePair.Value?.Trim() ?? string.Empty;
                items.Add($"{keyValuePair.Key}=" + v);
            }

            return string.Join(Dl3SecretConvention.ItemDelimiter.ToString(), items.ToArray());
        }
    }
}
