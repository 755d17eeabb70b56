/*
 * Codes for picking a terminal version value: 0 success, -2 bad index, -3 bad value.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum GetTerminalVersionValueResult
    {
        success                     = 0,
        invalidValueIndexParameter  =-2,
        invalidValueParameter       =-3
    }
}
