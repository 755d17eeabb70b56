using Pelneto.CezihSupport;

namespace Pelneto.Extensions
{
    public static class SmartCardTypeExtensions
    {
        /// <summary>
        /// A "soft" card is no card: the user's certificate comes from the certificate store (-M).
        /// </summary>
        public static bool IsSmartCardSoft(this SmartCardType smartCardType) => smartCardType == SmartCardType.None;
    }
}
