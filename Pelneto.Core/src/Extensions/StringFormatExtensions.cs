namespace Pelneto.Extensions
{
    public static class StringFormatExtensions
    {
        /// <summary>
        /// string.Format with the string as the format: "{0} started".F(op).
        /// </summary>
        public static string F(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
