/*
 * Static text helpers: mapping and filtering of Croatian letters and selected non-ASCII char
 * codes, encoding conversion, list splitting, surrogate-aware reversal, and hex and byte-size
 * formatting. FilterNonAscii builds on ReplaceHrChars, and FilterWin1250AlaskaChars depends on a
 * lazily filled static list shared across calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Pelneto.Extensions;

namespace Pelneto.Util
{
	public sealed class StringHelper
	{
		StringHelper()
		{
		}

		public static string ReplaceHrChars(string input)
		{
			Preconditions.CheckNotNull(input, "input");

			// Maps each of the ten Croatian letters with diacritics to its plain ASCII base
			// letter, e.g. "Šuma" becomes "Suma".
			var dictionay = new Dictionary<char, char>
				{
					{'č', 'c'},
					{'ć', 'c'},
					{'đ', 'd'},
					{'š', 's'},
					{'ž', 'z'},
					{'Č', 'C'},
					{'Ć', 'C'},
					{'Đ', 'D'},
					{'Š', 'S'},
					{'Ž', 'Z'}
				};

			var result = input;

			foreach (var kvp in dictionay.Keys)
			{
				result = result.Replace(kvp, dictionay[kvp]);
			}

			return result;
		}

		public static string DecodeIso_8859_2(string input)
		{
			Preconditions.CheckNotNull(input, "input");

			// Each char found as a key is swapped for its mapped value in a single pass; every
			// other char is copied unchanged.
			var dictionay = new Dictionary<char, char>
				{
					{'È', 'Č'},
					{'Æ', 'Ć'},
					{'Ð', 'Đ'},
					{'©', 'Š'},
					{'®', 'Ž'},
					{'è', 'č'},
					{'æ', 'ć'},
					{'ð', 'đ'},
					{'¹', 'š'},
					{'¾', 'ž'},
				};

			StringBuilder builder = new StringBuilder(input.Length);

			foreach (char ch in input)
			{
				char replacementChar;

				if (dictionay.TryGetValue(ch, out replacementChar))
				{
					builder.Append(replacementChar);
				}
				else
				{
					builder.Append(ch);
				}
			}

			return builder.ToString();
		}

		public static string FilterWin1250chars(string input)
		{
			#region Windows 1250 code points

			/*
129 81 CONTROL
131 83 CONTROL
136 88 CONTROL
138 8A CONTROL
140 8C CONTROL
141 8D CONTROL
142 8E CONTROL
143 8F CONTROL
144 90 CONTROL
152 98 CONTROL
154 9A CONTROL
156 9C CONTROL
157 9D CONTROL
158 9E CONTROL
159 9F CONTROL
165 A5 LATIN CAPITAL LETTER A WITH OGONEK
170 AA LATIN CAPITAL LETTER S WITH CEDILLA
175 AF LATIN CAPITAL LETTER Z WITH DOT ABOVE
178 B2 SUPERSCRIPT TWO
179 B3 SUPERSCRIPT THREE
185 B9 SUPERSCRIPT ONE
186 BA MASCULINE ORDINAL INDICATOR
188 BC VULGAR FRACTION ONE QUARTER
189 BD VULGAR FRACTION ONE HALF
190 BE VULGAR FRACTION THREE QUARTERS
191 BF INVERTED QUESTION MARK
215 D7 MULTIPLICATION SIGN
247 F7 DIVISION SIGN
			*/

			#endregion

			Preconditions.CheckNotNull(input, "input");
			// Values are compared with each char's UTF-16 code, and matching chars are dropped,
			// not replaced; the list is rebuilt on every call.
			var winCodePageCharsToRemove = new List<int> {128, 130, 132, 133, 134, 135, 137, 139, 145, 146, 147, 148, 149, 150, 151, 153, 155, 166, 169, 171, 172, 174, 177, 181, 182, 183, 187};

			var builder = new StringBuilder();

			foreach (char ch in input)
			{
				if (!winCodePageCharsToRemove.Contains(ch))
				{
					builder.Append(ch);
				}
			}

			return builder.ToString();
		}

		public static string ConvertCodePage(string input, Encoding inputEncoding, Encoding outputEncoding)
		{
			Preconditions.CheckNotNull(input, "input");
			Preconditions.CheckNotNull(inputEncoding, "inputEncoding");
			Preconditions.CheckNotNull(outputEncoding, "outputEncoding");

			// Encodes with the input encoding, converts the bytes, then decodes with the output
			// encoding; chars the output encoding cannot represent are handled by its fallback.
			var inputBytes = inputEncoding.GetBytes(input);
			var outputBytes = Encoding.Convert(inputEncoding, outputEncoding, inputBytes);
			var result = outputEncoding.GetString(outputBytes);

			return result;
		}

		/// <summary>
		/// Verified in order to filter CCcode (account name) prior adding into LDAP query, in order to prevent parse problems i.e.
		/// Vratar1   2"
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public static string FilterNonAscii(string input)
		{
			// Croatian letters become ASCII first so they survive the filter instead of being
			// removed; this call also rejects null input.
			input = StringHelper.ReplaceHrChars(input);
			// Removes every char other than letters, digits, underscore, at sign, space, dot and
			// hyphen, e.g. "user_č#1" becomes "user_c1".
			var regex = new Regex(@"[^A-Za-z0-9_@ \.-]*", RegexOptions.Compiled | RegexOptions.CultureInvariant);

			return regex.Replace(input, String.Empty);
		}

		public static ReadOnlyCollection<string> ParseList(string input, string delimiter)
		{
			Preconditions.CheckNotNull(input, "input");
			Preconditions.CheckNotNull(delimiter, "delimiter");

			var items = new List<string>();
			int position;
			int start = 0;
			int delimiterLength = delimiter.Length;

			// Line breaks turn into commas, so they separate items only when the delimiter is a
			// comma; e.g. "a, b\r\nc" with "," becomes "a, b,c" and yields a, b and c.
			input = input.Replace('\n', ',').Replace('\r', ',').Replace(",,", ",");

			while ((position = input.IndexOf(delimiter, start, StringComparison.Ordinal)) >= 0)
			{
				var item = input.Substring(start, position - start).Trim();

				// Items are trimmed and blank ones skipped, so repeated delimiters never produce
				// empty entries.
				if (!String.IsNullOrWhiteSpace(item))
				{
					items.Add(item);
				}

				start = position + delimiterLength;
			}

			if (start < input.Length)
			{
				var lastItem = input.Substring(start).Trim();

				if (!String.IsNullOrWhiteSpace(lastItem))
				{
					items.Add(lastItem);
				}
			}

			return items.AsReadOnly();
		}

		// https://social.msdn.microsoft.com/Forums/vstudio/en-US/b72b9405-b9f3-4f56-9743-1a7a6117c456/international-reversal-of-a-string?forum=csharpgeneral
		public static string Reverse(string input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			var reversed = new char[input.Length];

			var i = 0;
			var j = input.Length - 1;

			while (i < input.Length)
			{
				// Trying to detect a surrogate pair.
				if (input[j] >= 0xDC00 &&
					input[j] <= 0xDFFF &&
					j > 0 &&
					input[j - 1] >= 0xD800 &&
					input[j - 1] <= 0xDBFF)
				{
					// If a surrogate pair is detected we need to keep their order.
					reversed[i + 1] = input[j];
					// The high surrogate goes first, so "a😀" reverses to "😀a" and the pair stays
					// valid.
					reversed[i] = input[j - 1];

					i++;
					j--;
				}
				else
				{
					reversed[i] = input[j];
				}

				i++;
				j--;
			}

			return new string(reversed);
		}

		public static string HexToDecimal(string hexStringIn)
		{
			// Parses into a 32-bit int with no "0x" prefix allowed, e.g. "FF" gives "255"; eight
			// digits with the top bit set come out negative, and invalid text throws.
			int intHex = int.Parse(hexStringIn, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
			string decIn = intHex.ToString(CultureInfo.InvariantCulture);

			return decIn;
		}

		public static string HumanReadableBytes(Int64 size)
		{
			if (size < 1024) // 1 kb
			{
				return String.Format(CultureInfo.InvariantCulture, "{0} b", size);
			}

			if (size >= 1024 && size < 1024 * 1024) // 1 mb
			{
				// Rounded to whole units, e.g. 3000 bytes gives "3 KB".
				return String.Format(CultureInfo.InvariantCulture, "{0:0} KB", size / 1024f);
			}

			if (size >= 1024 * 1024 && size < 1024 * 1024 * 1024) // 1 gb
			{
				return String.Format(CultureInfo.InvariantCulture, "{0:0,###} MB", size / (1024f * 1024));
			}

			// Up to three decimals, e.g. 1610612736 bytes prints "1.5 GB".
			return String.Format(CultureInfo.InvariantCulture, "{0:0,###.###} GB", size / (1024f * 1024 * 1024));
		}

		public static string StringAsHex(string s)
		{
			Preconditions.CheckNotNull(s, "s");
			var result = new StringBuilder();

			foreach (char ch in s)
			{
				// X2 is a minimum width, so "Hi" gives "0x48 0x69 " with a trailing space, and
				// chars above 0xFF print four digits.
				result.Append(String.Format(CultureInfo.InvariantCulture, "0x{0:X2} ", (int) ch));
			}

			return result.ToString();
		}

		/// <summary>
		/// Char codes above 127 that FilterWin1250AlaskaChars keeps; repeated values do not change
		/// the Contains checks.
		/// </summary>
		private static List<int> s_alaskaCanReadWin1250;

		public static string FilterWin1250AlaskaChars(string input, char fallbackChar = '?')
		{
			Preconditions.CheckNotNull(input, "input");
			InitFilterWin1250AlaskaChars();
			// Returns -1 only for an empty string; otherwise it returns the first disallowed
			// index, or the last index when every char is allowed.
			int firstBadChar = FindFirstFilterWin1250AlaskaChar(input);

			if (firstBadChar < 0)
				return input;

			// The prefix before that index is copied as is; each later char below 128 or in the
			// list is kept, and any other char becomes fallbackChar.
			if (firstBadChar > 0)
			{
				int len = input.Length;
				var result = new StringBuilder(input, 0, firstBadChar, len);

				for (; firstBadChar < len; firstBadChar++)
				{
					char ch = input[firstBadChar];

					if (ch < 128 || s_alaskaCanReadWin1250.Contains(ch))
					{
						result.Append(ch);
					}
					else
					{
						// E.g. "a€b" becomes "a?b" with the default fallback, since the euro
						// sign's code is not in the list.
						result.Append(fallbackChar);
					}
				}

				return result.ToString();
			}

			// Reached when the index is 0, so every char is checked.
			var resultFull = new StringBuilder(input.Length);

			foreach (char ch in input)
			{
				if (ch < 128 || s_alaskaCanReadWin1250.Contains(ch))
				{
					resultFull.Append(ch);
				}
				else
				{
					resultFull.Append(fallbackChar);
				}
			}

			return resultFull.ToString();
		}

		private static int FindFirstFilterWin1250AlaskaChar(string input)
		{
			int firstBadChar = -1;

			foreach (char ch in input)
			{
				firstBadChar++;

				if (ch >= 128 && !s_alaskaCanReadWin1250.Contains(ch))
				{
					break;
				}
			}

			return firstBadChar;
		}

		private static void InitFilterWin1250AlaskaChars()
		{
			if (s_alaskaCanReadWin1250 == null)
			{
				s_alaskaCanReadWin1250 = new List<int>
				{
					160, 164, 166, 166, 167, 168, 171, 172, 172, 172, 173, 176, 180, 184, 187,
					193, 194, 196, 199, 201, 203, 205, 206, 211, 212, 214, 215, 218, 220, 221, 223,
					225, 226, 228, 231, 233, 235, 237, 238, 243, 244, 246, 247, 250, 252, 253,
					258, 259, 260, 261, 262, 263, 268, 269, 270, 271, 272, 273, 280, 281, 282, 283,
					313, 314, 317, 318, 321, 322, 323, 324, 327, 328, 336, 337, 340, 341, 344, 345,
					346, 347, 350, 351, 352, 353, 354, 355, 356, 357, 366, 367, 368, 369,
					377, 378, 379, 380, 381, 382, 711, 728, 729, 731, 733
				};
			}
		}
	}
}
