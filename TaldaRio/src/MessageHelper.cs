/*
 * Hashes a string by encoding it as UTF-8 bytes, or hashes bytes directly, with MD5 as the default
 * hash type.
 */
using System.Text;
using Pelneto.Hash;

namespace TaldaRio
{
    public static class MessageHelper
    {
        public static string ComputeHash(string data, HashType hashType = HashType.MD5)
        {
            return Hasher.ComputeHash(UTF8Encoding.UTF8.GetBytes(data), hashType);
        }
        
        public static string ComputeHash(byte[] data, HashType hashType = HashType.MD5)
        {
            return Hasher.ComputeHash(data, hashType);
        }
    }
}
