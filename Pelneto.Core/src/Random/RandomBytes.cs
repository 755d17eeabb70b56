using System.Security.Cryptography;

namespace Pelneto.Random
{
    /// <summary>
    /// Klasa statičkih metoda za generiranje nasumičnih byte polja.
    /// </summary>
    public static class RandomBytes
    {
        /// <summary>
        /// Kreira polje nasumičnih byteova koje je navedene duljine. 
        /// </summary>
        /// <param name="length">Duljina polja.</param>
        public static byte[] GenerateArray(int length)
        {
            // Zero length gives an empty array, and a negative length throws OverflowException
            // here.
            var result = new byte[length];
            // A new cryptographic generator is created and disposed on every call.
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(result);
                return result;
            }
        }

        /// <summary>
        /// Kreira polje nasumičnih byteova različitih od nule, navedene duljine.
        /// </summary>
        /// <param name="length">Duljina polja.</param>
        public static byte[] GetNonZeroArray(int length)
        {
            byte[] b = new byte[1];

            // Every byte of the returned array is 1 to 255, never 0.
            using (var rng = RandomNumberGenerator.Create())
            {
                // got non zero bytes (new bytes array)
                rng.GetNonZeroBytes(b);
                // make new big array
                b = new byte[length];
                // got non zero bytes
                rng.GetNonZeroBytes(b);
                // return it
                return b;
            }
        }
    }
}
