/*
 * Names the codes returned while enumerating cards, 0 for success and -2 to -14 for failures.
 * Lowercase success is an alias of Success, so both compare equal, and NoMoreAKDSHCards is -5.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum EnumerateCardsResult
    {
        success = Success, // ispred Success da Enum.ToString() vraća "Success"
        Success = 0,
        InvalidAKDSHCardContext = -2,
        InvalidReaderIdSizeParameter = -3,
        InvalidCardIdSizeParameter = -4,
        NoMoreAKDSHCards = -5,
        ReaderIdBufferNotBigEnough = -6,
        CardIdBufferNotBigEnough = -7,
        MutexTimeout = -8,
        MutexFailure =-9,
        WindowsAPIFailure = -10,
        NotEnoughMemory = -11,
        UnknownError = -12,
        dataAccessFailure = -13,
        smartCardServiceNotRunning = -14
    }
}
