/*
 * Converts between byte arrays or UTF-8 text and Base64, with a URL-safe variant that swaps '+'
 * and '/' for '-' and '_' and can drop the trailing '=' padding. The URL-safe pair turns any
 * exception into a failed Result, while the two plain string helpers let exceptions from Convert
 * reach the caller. UrlSafe64Decode accepts both the padded and the trimmed output of
 * UrlSafe64Encode.
 */
using System;
using System.Text;

using Pelneto.FailureHandling;

namespace Pelneto.Core
{
    public static class Base64StringExtensions
    {
        public static Result<string> UrlSafe64Encode(this byte[] bytes, bool trimEnd = false)
        {
            try
            {
                // Every 3 input bytes become 4 chars, rounded up: 4 bytes give (4+2)/3*4 = 8
                // chars, of which the last two are '=' padding.
                int convArraySize = (bytes.Length + 2) / 3 * 4;
                char[] convertedToBase64 = new char[convArraySize];
                Convert.ToBase64CharArray(bytes, 0, bytes.Length, convertedToBase64, 0);

                int convArrayLength = convArraySize;
                // The padding count follows from the length mod 3: 4 bytes leave 1 byte over, so 2
                // '=' are cut and 8 chars become 6; a remainder of 0 has no padding to cut.
                if (trimEnd)
                {
                    switch (bytes.Length % 3)
                    {
                        case 1:
                            convArrayLength -= 2;
                            break;
                        case 2:
                            convArrayLength--;
                            break;
                        default:
                            break;
                    }
                }

                // Only the kept characters are rewritten; padding past convArrayLength is left out
                // by the string constructor below.
                for (var i = 0; i < convArrayLength; i++)
                {
                    switch (convertedToBase64[i])
                    {
                        case '+':
                            convertedToBase64[i] = '-';
                            break;
                        case '/':
                            convertedToBase64[i] = '_';
                            break;
                        default:
                            break;
                    }
                }
                return Result.Ok(new string(convertedToBase64, 0, convArrayLength));
            }
            catch (Exception err)
            {
                return Result.Fail<string>(err.Message);
            }
        }

        public static Result<byte[]> UrlSafe64Decode(this string s)
        {
            try
            {
                char[] chars;
                // Trimmed input is padded back to a multiple of 4: a remainder of 2 gets "==" and
                // 3 gets "=". A remainder of 1 cannot come from Base64, so it is passed on
                // unpadded, Convert throws, and a failed Result is returned.
                int remainder = s.Length % 4;
                switch (remainder)
                {
                    case 2:
                        chars = new char[s.Length + 2];
                        chars[chars.Length - 2] = '=';
                        chars[chars.Length - 1] = '=';
                        break;
                    case 3:
                        chars = new char[s.Length + 1];
                        chars[chars.Length - 1] = '=';
                        break;
                    default:
                        chars = new char[s.Length];
                        break;
                }
                for (int i = 0; i < s.Length; i++)
                {
                    switch (s[i])
                    {
                        case '-':
                            chars[i] = '+';
                            break;
                        case '_':
                            chars[i] = '/';
                            break;
                        default:
                            chars[i] = s[i];
                            break;
                    }
                }
                return Result.Ok(Convert.FromBase64CharArray(chars, 0, chars.Length));
            }
            catch (Exception err)
            {
                return Result.Fail<byte[]>(err.Message);
            }
        }

        /// <summary>
        /// Unlike the URL-safe methods, this and FromBase64String throw on null or malformed input
        /// instead of returning a Result.
        /// </summary>
        public static string ToBase64String(this string plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }


        public static string FromBase64String(this string base64EncodedData)
        {
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }
    }
}
