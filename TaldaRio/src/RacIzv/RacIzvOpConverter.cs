/*
 * Maps text to RacIzvOp, ignoring case, and yields RacIzvOp.None for null, empty or unknown text.
 */
using System;
namespace TaldaRio.RacIzv
{
    public static class RacIzvOpConverter
    {
        /// <summary>
        /// Konvertira argument u enum
        /// </summary>
        /// <param name="enumString"></param>
        /// <returns></returns>
        public static RacIzvOp FromString(string enumString)
        {
            try
            {
                // Numeric text also parses; "2" yields (RacIzvOp)2 whether or not that value is
                // defined.
                return (RacIzvOp)Enum.Parse(typeof(RacIzvOp), enumString, true);
            }
            catch (ArgumentException) { }
            catch (OverflowException) { }

            return RacIzvOp.None;
        }

    }
}
