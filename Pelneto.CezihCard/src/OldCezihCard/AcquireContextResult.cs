/*
 * Codes of acquiring a card context: 0 for success and -2 to -12 for failures, including
 * InvalidDataAccessLevel (-3) and AccessDenied (-6).
 */
using JetBrains.Annotations;

namespace Pelneto.OldCezihCard
{
    [PublicAPI]
    public enum AcquireContextResult
    {
        Success = 0,
        InvalidContext = -2,
        InvalidDataAccessLevel = -3,
        CardletApiFailure = -4,
        CryptoFailure = -5,
        AccessDenied = -6,
        CommunicationFailure = -7,
        MutexTimeout = -8,
        MutexFailure = -9,
        WindowsApiFailure = -10,
        NotEnoughMemory = -11,
        UnknownError = -12
    }
}
