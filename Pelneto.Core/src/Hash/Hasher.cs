/*
 * Extension methods that hash a string or byte array and return the digest as text. The string
 * overload encodes its input as UTF-8 and always yields lowercase hex. The byte overload can
 * instead give base64url or base64 for two HashType values. Both return an empty string when
 * anything in their try block throws, and both end in the private byte-array GetHash, which picks
 * the algorithm.
 */
using Pelneto.Core;
using Pelneto.Extensions;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Pelneto.Hash
{
    public static class Hasher
    {
        public static string ComputeHash(this string input, HashType hashType)
        {
            // A null input makes Encoding.UTF8.GetBytes throw inside this try, so it returns an
            // empty string and no exception.
            try
            {
                byte[] hash = GetHash(input, hashType);
                StringBuilder stringBuilder = new StringBuilder();

                for (int i = 0; i < hash.Length; i++)
                {
                    // The x2 format gives two lowercase hex digits per byte, so 10 becomes 0a. A
                    // 16-byte MD5 digest therefore yields 32 characters, and a 32-byte SHA-256
                    // digest 64.
                    stringBuilder.Append(hash[i].ToString("x2", CultureInfo.InvariantCulture));
                }

                return stringBuilder.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same hex output as the string overload (Sha1TextBase64Url gives base64url, SHA256_B64 base64). The
        /// argument checks run outside the try block, so a null array is reported by Preconditions
        /// instead of becoming an empty string.
        /// </summary>
        public static string ComputeHash(this byte[] inputBytes, HashType hashType)
        {
            Preconditions.CheckNotNull(inputBytes, nameof(inputBytes));
            Preconditions.CheckNotNull(hashType, nameof(hashType));

            try
            {
                byte[] hash = GetHash(inputBytes, hashType);
                // SHA-1 written as base64url without padding, so it can stand in a URI
                if (hashType == HashType.Sha1TextBase64Url)
                    return hash.UrlSafe64Encode(true).Value;
                if (hashType == HashType.SHA256_B64)
                    return System.Convert.ToBase64String(hash);
                StringBuilder stringBuilder = new StringBuilder();

                for (int i = 0; i < hash.Length; i++)
                {
                    stringBuilder.Append(hash[i].ToString("x2", CultureInfo.InvariantCulture));
                }

                return stringBuilder.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        private static byte[] GetHash(string input, HashType hash)
        {
            // UTF-8 encoding keeps every character distinct and matches ASCII for ASCII-only
            // strings.
            return GetHash(Encoding.UTF8.GetBytes(input), hash);
        }

        /// <summary>
        /// Each call creates its own algorithm object, and returning inside using still disposes it
        /// after the digest is computed.
        /// </summary>
        private static byte[] GetHash(byte[] inputBytes, HashType hash)
        {
            switch (hash)
            {
                case HashType.MD5:
                    using (MD5 md5Hash = MD5.Create())
                        return md5Hash.ComputeHash(inputBytes);

                case HashType.SHA1:
                // Both SHA-1 values compute the same digest and only the caller's encoding
                // differs; SHA256_B64 pairs with SHA256 the same way.
                case HashType.Sha1TextBase64Url:
                    using (SHA1 sha1Hash = SHA1.Create())
                        return sha1Hash.ComputeHash(inputBytes);

                case HashType.SHA256:
                case HashType.SHA256_B64:
                    using (SHA256 sha256Hash = SHA256.Create())
                        return sha256Hash.ComputeHash(inputBytes);

                case HashType.SHA384:
                    using (SHA384 sha384Hash = SHA384.Create())
                        return sha384Hash.ComputeHash(inputBytes);

                case HashType.SHA512:
                    using (SHA512 sha512Hash = SHA512.Create())
                        return sha512Hash.ComputeHash(inputBytes);

                // A HashType not listed above returns the input bytes unchanged, so the callers
                // encode the input itself.
                default:
                    return inputBytes;
            }
        }
    }
}
