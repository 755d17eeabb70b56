/*
 * Parses and builds the plain-text form of a secrets file: a section header line followed by one
 * KEY=value item per line. It is the dictionary-based counterpart of the line parsing that
 * SecretsReader applies to its properties.
 */
using System;
using System.Collections.Generic;
using Pelneto.Extensions;

namespace Pelneto.Security.Dl2
{
    public class SecretContent : ISecretContent
    {
        public Dictionary<string, string> DeserializeContent(string decrypted)
        {
            var config = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(decrypted))
            {
                // Lines that have no '=' or that start with '=' are skipped, and only the first
                // '=' splits a line, so "user=a=b" gives key USER and value "a=b". When a key
                // repeats, its last value wins.
                var contentListString = decrypted.Split(new[] {SecretConvention.ItemDelimiter}, StringSplitOptions.None);
                foreach (var rijec in contentListString)
                {
                    if (rijec == SecretConvention.SectionName) continue;
                    var indexPrvogJednako = rijec.IndexOf(SecretConvention.KeyValueDelimiter, StringComparison.Ordinal);
                    if (indexPrvogJednako <= 0) continue;
                    var naziv = rijec.Substring(0, indexPrvogJednako).ToUpperInvariant();
                    var vrijednost = rijec.Substring(indexPrvogJednako + 1);
                    config[naziv] = vrijednost;
                }
            }
            return config;
        }

        public string SerializeContent(Dictionary<string, string> content)
        {
            content.CheckNotNull(nameof(content));
            var convertList = new List<string>();
            foreach (var kv in content)
            {
                // Values are trimmed but keys are written as given, so a null value throws here.
                // An empty dictionary gives just the header followed by one newline.
                convertList.Add(kv.Key + "=" + kv.Value.Trim());
            }
            return SecretConvention.SectionName + SecretConvention.ItemDelimiter +
                   string.Join(SecretConvention.ItemDelimiter, convertList.ToArray());
        }
    }
}
