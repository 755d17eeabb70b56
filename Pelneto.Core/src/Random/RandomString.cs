using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Pelneto.Extensions;

namespace Pelneto.Random
{
    /// <summary>
    /// Objekt za generiranje nasumičnog stringa.
    /// </summary>
    public class RandomString : IRandomString
    {
        /// <summary>
        /// Numerics holds 1 to 9 only, so GenerateNumbersOnly never yields '0'. UpperAlphaNumerics
        /// has no '0' either.
        /// </summary>
        private const string Numerics = "123456789";
        private const string UpperAlphaNumerics = "ABCDEFGHIJKLMNOPRQSTUWXYZ123456789";
        private const string AlphaNumerics = "ABCDEFGHIJKLMNOPRQSTUWXYZabcdefghijklmnopqrstuwxyz0123456789";
        private const string PasswordChars = "ABCDEFGHIJKLMNOPRQSTUWXYZabcdefghijklmnopqrstuwxyz0123456789!?.:#$%&/()=*+-_";
        private const string UperAlphaNumericSpecial = "ABCDEFGHIJKLMNOPRQSTUWXYZ123456789!?.;:#$%&/()=*+-_";

        /// <summary>
        /// Generira string nasumične vrijednosti.
        /// </summary>
        public string Generate(int length, string allowedChars)
        {
            // A null, empty or whitespace-only set falls back to PasswordChars.
            if (string.IsNullOrWhiteSpace(allowedChars))
            {
                allowedChars = PasswordChars;
            }
            var result = new StringBuilder(length);
            var buffer = new byte[4];
            int pos;
            using (var rng = RandomNumberGenerator.Create())
            {
                for (var i = 0; i < length; i++)
                {
                    rng.GetBytes(buffer);
                    // Four random bytes are read as a uint and reduced modulo the set size. With a
                    // ten-character set, 1234 gives index 4.
                    pos = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)allowedChars.Length);
                    result.Append(allowedChars.Substring(pos, 1));
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Provides a unique, random string generator by specifying
        /// the required length of the resulting string.
        /// </summary>
        /// <example>
        /// const string INTERESTING_CHARS = "2345678abcdefghkmnprstuvwxyz_";
        /// const int DESIRED_TOKEN_LENGTH = 6;
        /// string token = new RandomString().GetUniqueKey(
        ///     DESIRED_TOKEN_LENGTH,
        ///     INTERESTING_CHARS);
        /// </example>
        /// <param name="length">the number of characters to return</param>
        /// <param name="allowedChars">characters that the final string can be composed of</param>
        /// <returns>a unique string derived from the allowedChars string consisting of the specified length</returns>
        public string GetUniqueKey(int length, string allowedChars)
        {
            // Null is rejected, and an empty set throws DivideByZeroException at the first
            // character. Keys are only random: no record of earlier keys is kept, so repeats can
            // occur.
            Preconditions.CheckNotNull(allowedChars, nameof(allowedChars));
            var chars = allowedChars.ToCharArray();

            var data = new byte[1];

            using (var crypto = RandomNumberGenerator.Create())
            {
                crypto.GetNonZeroBytes(data);

                data = new byte[length];
                // Each byte is 1 to 255, never 0.
                crypto.GetNonZeroBytes(data);

                var result = new StringBuilder(length);
                for (var i = 0; i < data.Length; i++)
                {
                    // The index is drawn evenly from the set by discarding four-byte values at or
                    // above the largest multiple of the set size.
                    result.Append(chars[NextIndex(crypto, chars.Length)]);
                }
                return result.ToString();
            }
        }

        
        private static int NextIndex(RandomNumberGenerator rng, int count)
        {
            var buffer = new byte[4];
            var bound = (1UL << 32) / (ulong)count * (ulong)count;
            ulong value;
            do
            {
                rng.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            } while (value >= bound);
            return (int)(value % (ulong)count);
        }

        /// <summary>
        /// Generira nasumičan string uporabom alfanumeričkih i nekih specijalnih znakova.
        /// </summary>
        public string Generate(int length)
        {
            // This overload goes through GetUniqueKey, not through the four-byte Generate above.
            return GetUniqueKey(length, UperAlphaNumericSpecial);
        }

        /// <summary>
        /// Generira nasumičan string koji se sastoji samo od numeričkih znakova.
        /// </summary>
        public string GenerateNumbersOnly(int length)
        {
            return GetUniqueKey(length, Numerics);
        }

        /// <summary>
        /// Generira nasumičan string koji se sastoji samo od alfanumeričkih znakova.
        /// </summary>
        public string GenerateAlphaNumericsOnly(int length)
        {
            return GetUniqueKey(length, UpperAlphaNumerics);
        }

        /// <summary>
        /// Generira nasumičan string koji se sastoji samo od alfanummeričkih znakova.
        /// </summary>
        public string GenerateAlphaNumericsPassword(int length)
        {
            return GetUniqueKey(length, AlphaNumerics);
        }

        /// <summary>
        /// Generira novi slučajni string (jačine kao za lozinku).
        /// </summary>
        public string GeneratePassword(int length)
        {
            return GetUniqueKey(length, PasswordChars);
        }
    }
}
