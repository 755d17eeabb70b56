/*
 * String helpers for quote stripping, XML loading and deserialisation, truthy-text parsing,
 * escaping, SQL table-name substitution, repetition and Uri parsing. Each method works alone on
 * its input; the only shared state is the ConsiderTrue token list read by ConvertCharToBool. Date
 * parsing and the XML text encoding are delegated to DateTimeHelper and XmlTextEncoder, and Uri
 * parsing reports failure through a Result value instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;

using Pelneto.FailureHandling;
using Pelneto.Util;
using Pelneto.Core;

namespace Pelneto.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Star-separated, upper-case tokens; ConvertCharToBool splits on '*' and matches the whole
        /// trimmed input against them.
        /// </summary>
        private const string ConsiderTrue = "1*DA*YES*T*.T.*D*Y*TRUE*ON";

        /// <summary>
        /// IsLastChar()
        /// </summary>
        public static bool IsLastChar(this string s, char lastChar)
        {
            // Whitespace-only strings also return false, so IsLastChar("  ", ' ') is false.
            if (string.IsNullOrWhiteSpace(s)) return false;
            int l = s.Length;
            if (l < 1) return false;
            return lastChar.Equals(s[l - 1]);
        }

        /// <summary>
        /// IsFirstChar()
        /// </summary>
        public static bool IsFirstChar(this string s, char firstChar)
        {
            if (string.IsNullOrWhiteSpace(s)) return false;
            if (s.Length < 1) return false;
            return firstChar.Equals(s[0]);
        }

        /// <summary>
        /// Unquote()
        ///
        /// </summary>
        public static string Unquote(this string s, string toRemove = "")
        {
            // Null, empty and whitespace-only input are returned as given, not converted.
            if (string.IsNullOrWhiteSpace(s)) return s;
            int l = s.Length;
            if (l < 2) return s;

            char[] toRem = new char[] { '\"', '\'' }; // quote characters
            // A null or whitespace-only toRemove falls back to the two quote characters.
            if (!string.IsNullOrWhiteSpace(toRemove))
            {
                toRem = toRemove.ToCharArray();
            }

            bool removed;
            // Repeats until no pair matches, peeling nested layers: "'abc'" wrapped in double
            // quotes becomes 'abc' and then abc.
            do
            {
                removed = false;
                foreach (var r in toRem)
                {
                    // Only a matching pair at both ends is stripped; "abc" with a single leading
                    // quote stays unchanged.
                    if (s[0] == r && s[l - 1] == r)
                    {
                        s = s.Substring(1, l - 2);
                        l = s.Length;
                        // Stops once fewer than two characters remain, since no pair can be left.
                        if (l < 2) return s;
                        removed = true;
                        break;
                    }
                }
            } while (removed == true);

            return s;
        }

        /// <summary>
        /// LoadXml()
        /// </summary>
        /// <remarks>
        /// XmlTextEncoder, fix-a za ampersand (&amp;)
        /// https://stackoverflow.com/a/25001476
        ///
        /// https://stackoverflow.com/a/21027576
        /// </remarks>
        public static XmlDocument LoadXml(this string xml, bool preserveWhitespace = false)
        {
            // A null XmlResolver on both the document and the reader settings keeps external
            // resources from being fetched while loading.
            var xmlDocument = new XmlDocument() { XmlResolver = null };
            using (var stringReader = new StringReader(xml))
            using (var xtr = new XmlTextEncoder(stringReader, true, false))
            {
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings() { XmlResolver = null };
                using (XmlReader xmlReader = XmlReader.Create(xtr, xmlReaderSettings))
                {
                    xmlDocument.PreserveWhitespace = preserveWhitespace;
                    // Load consumes the whole reader, so the document stays usable after the
                    // readers are disposed.
                    xmlDocument.Load(xmlReader);
                    return xmlDocument;
                }
            }
        }

        /// <summary>
        /// Deserialize()
        /// </summary>
        /// <remarks>
        /// https://msdn.microsoft.com/en-us/library/system.xml.serialization.xmlserializer.deserialize(v=vs.110).aspx
        /// https://www.cambiaresearch.com/articles/15/javascript-char-encodings-io-and-fileapi
        /// </remarks>
        public static T Deserialize<T>(this string xml)
        {
            // The XmlSerializer is built for T, so the root element must match T's XML mapping or
            // Deserialize throws InvalidOperationException.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader input = new StringReader(xml))
            {
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings() { XmlResolver = null };
                using (var reader = XmlReader.Create(input, xmlReaderSettings))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
        }

        /// <summary>
        /// ConvertCharToBool()
        ///
        /// Testira da li 'input' ispunjava jedan od ConsiderTrue uvijeta (npr. 'yes', 'true', '1', 'da' ...)
        /// </summary>
        public static bool ConvertCharToBool(this string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return false;
            // Trimmed and upper-cased invariantly before matching, so " yes " matches YES while
            // "no" or "yes please" return false.
            return ConsiderTrue.Split('*').Contains(input.Trim().ToUpperInvariant());
        }

        /// <summary>
        /// IsLocalhost()
        /// </summary>
        /// <param name="hostname"></param>
        /// <returns></returns>
        public static bool IsLocalhost(this string hostname)
        {
            if (string.IsNullOrWhiteSpace(hostname)) return false;
            // Exact, case-sensitive match against two literals; "LOCALHOST" or "::1" return false.
            return ("127.0.0.1".Equals(hostname) || "localhost".Equals(hostname));
        }

        /// <summary>
        /// ToDateTime()
        /// </summary>
        public static DateTime ToDateTime(this string input, bool ignoreTime = true)
        {
            return DateTimeHelper.IsoStringToDateTime(input, ignoreTime);
        }

        /// <summary>
        /// EscapaBackslash()
        /// </summary>
        /// <remarks>
        /// https://stackoverflow.com/a/17911497
        /// </remarks>
        public static string EscapaBackslash(this string input)
        {
            // Null becomes an empty string; each backslash is doubled, so a\b becomes a\\b.
            return input?.Replace(@"\", @"\\") ?? string.Empty;
        }

        /// <summary>
        /// ReplaceTableName()
        /// </summary>
        public static string ReplaceTableName(this string sql, string tablename)
        {
            // The table name fills the {0} placeholder, e.g. "SELECT * FROM {0}" with "users"; any
            // other literal braces in sql must be doubled or string.Format throws FormatException.
            return string.Format(CultureInfo.InvariantCulture, sql, tablename);
        }

        /// <summary>
        /// ReplaceNullWithEmptyString()
        /// </summary>
        public static string ReplaceNullWithEmptyString(this string input)
        {
            // Whitespace-only input is also replaced with the empty string.
            return string.IsNullOrWhiteSpace(input) ? string.Empty : input;
        }

        /// <summary>
        /// RemoveQuotes()
        /// </summary>
        public static string RemoveQuotes(this string value)
        {
            // Removes at most one layer, trying double quotes before single ones.
            if (string.IsNullOrWhiteSpace(value)) return string.Empty;

            // A lone or unbalanced quote is still cut from its end: a leading double quote on abc
            // gives abc, a single-character quote gives "", and a leading double quote on abc'
            // gives abc'.
            if (value.Length > 1 && value.StartsWith("\"", StringComparison.Ordinal) && value.EndsWith("\"", StringComparison.Ordinal))
                value = value.Substring(1, value.Length - 2);
            else if (value.StartsWith("\"", StringComparison.Ordinal))
                value = value.Substring(1, value.Length - 1);
            else if (value.EndsWith("\"", StringComparison.Ordinal))
                value = value.Substring(0, value.Length - 1);
            else if (value.Length > 1 && value.StartsWith("'", StringComparison.Ordinal) && value.EndsWith("'", StringComparison.Ordinal))
                value = value.Substring(1, value.Length - 2);
            else if (value.StartsWith("'", StringComparison.Ordinal))
                value = value.Substring(1, value.Length - 1);
            else if (value.EndsWith("'", StringComparison.Ordinal))
                value = value.Substring(0, value.Length - 1);
            return value;
        }

        /// <summary>
        /// Repeat()
        /// </summary>
        /// <remarks>
        /// https://stackoverflow.com/a/18855270
        /// </remarks>
        public static string Repeat(this string s, int n)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;

            // n of 0 falls through to the loop, which runs zero times and yields an empty string.
            if (n < 0) return string.Empty;
            if (n == 1) return s;

            // Pre-sizing to s.Length * n avoids buffer growth while appending.
            var sb = new StringBuilder(s.Length * n);
            for (int i = 0; i < n; i++)
                sb.Append(s);
            return sb.ToString();
        }

        /// <summary>
        /// UriFromString()
        /// </summary>
        /// <remarks>
        /// https://stackoverflow.com/a/24251565 - Uri Scheme list!
        /// </remarks>
        /// <param name="uriString"></param>
        /// <returns></returns>
        public static Result<Uri> UriFromString(this string uriString)
        {
            // Null or blank input fails without attempting to parse.
            if (string.IsNullOrWhiteSpace(uriString))
            {
                return Result.Fail<Uri>("Missing Uri");
            }
            try
            {
                // The string constructor only accepts absolute URIs; text with no scheme such as
                // "abc" throws UriFormatException and becomes a failed Result carrying the input
                // and message.
                Uri result = new Uri(uriString);
                return Result.Ok(result);
            }
            catch (UriFormatException uf)
            {
                return Result.Fail<Uri>("Uri " + uriString + " wrong format: " + uf.Message);
            }
        }
    }
}
