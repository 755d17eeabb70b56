/*
 * Converts an int to its four bytes in a chosen byte order, independent of the machine's own
 * order.
 */
using System;

namespace Pelneto.Extensions
{
    public static class NumberExtensions
    {
        /// <summary>
        /// Int2Bytes()
        /// </summary>
        /// <remarks>
        /// http://stackoverflow.com/a/7928177
        /// </remarks>
        public static byte[] Int2Bytes(this int value, bool isLittleEndian = true)
        {
            byte[] r = BitConverter.GetBytes(value);
            // GetBytes yields platform order, so reverse only on mismatch: 1 is 01 00 00 00
            // little-endian and 00 00 00 01 big-endian.
            if (isLittleEndian != BitConverter.IsLittleEndian) Array.Reverse(r);
            return r;
        }
    }
}
