/*
 * Parses decrypted secrets text into a dictionary. Items are split on ItemDelimiter and each is
 * cut at its first "="; the key is upper-cased so it matches the upper-case keywords in
 * Si1SecretConvention.
 */
using System;
using System.Collections.Generic;

namespace Pelneto.Security.Si1
{
    public static class Si1SecretContent
    {
        public static Dictionary<string, string> Deserialize(string decrypted)
        {
            var ret = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(decrypted))
            {
                var splits = decrypted.Split((char)Si1SecretConvention.ItemDelimiter);
                foreach (var item in splits)
                {
                    // Only the first "=" splits, so "station_id=A=B" yields STATION_ID with value
                    // "A=B"; items without "=" or with an empty key (pos 0) are dropped.
                    var pos = item.IndexOf(Si1SecretConvention.KeyValueDelimiter, StringComparison.Ordinal);
                    if (pos > 0)
                    {
                        var key = item.Substring(0, pos).ToUpperInvariant();
                        var val = item.Substring(pos + 1);
                        // A repeated key overwrites the earlier value.
                        ret[key] = val;
                    }
                }
            }

            return ret;
        }
    }
}
