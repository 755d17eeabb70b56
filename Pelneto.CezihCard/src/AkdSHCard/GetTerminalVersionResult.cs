/*
 * Same three codes and values as the terminal version description result.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum GetTerminalVersionResult
    {
        success = 0,
        invalidDataSizeParameter = -2,
        dataBufferNotBigEnough = -3,
    }
}
