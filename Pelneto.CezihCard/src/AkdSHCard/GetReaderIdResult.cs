/*
 * Names the codes of reading the reader id: 0 is success and -2 to -10 are failures, with
 * invalidDataSizeParameter at -3 and dataBufferNotBigEnough at -6.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum GetReaderIdResult
    {
        success = 0,
        invalidAKDSHCardContext = -2,
        invalidDataSizeParameter = -3,
        cardNotAvailable = -4,
        cardCommunicationFailure = -5,
        dataBufferNotBigEnough = -6,
        mutexTimeout = -7,
        mutexFailure = -8,
        notEnoughMemory = -9,
        unknownError = -10
    }
}
