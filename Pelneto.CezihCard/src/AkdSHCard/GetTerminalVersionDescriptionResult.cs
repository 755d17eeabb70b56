/*
 * Only three codes: 0 success, -2 bad size parameter, -3 buffer too small.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum GetTerminalVersionDescriptionResult
    {
        success = 0,
        invalidDataSizeParameter = -2,
        dataBufferNotBigEnough = -3,
    }
}
