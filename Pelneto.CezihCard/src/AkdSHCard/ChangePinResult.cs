/*
 * Names the status codes of a PIN change on the card: 0 is success and failures run from -2 to
 * -20, with no -1. The values must match the native codes exactly, so that casting a returned int
 * yields the right name.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum ChangePinResult
    {
        Success = 0,
        InvalidAKDSHCardContext = -2,
        CardNotAvailable = -3,
        InvalidPIN = -4,
        CryptographyFailure = -5,
        UserInteractionNotAllowed = -6,
        CardCommunicationFailure = -7,
        UserAborted = -8,
        CardNotInitialized = -9,
        CardLocked = -10,
        UserAuthenticationFailure = -11,
        UserAuthenticationFailure2AttemptsLeft = -12,
        UserAuthenticationFailure1AttemptLeft = -13,
        CardletAPIFailure = -14,
        MutexTimeout = -15,
        MutexFailure = -16,
        InternalUIError = -17,
        WindowsAPIFailure = -18,
        NotEnoughMemory = -19,
        UnknownError = -20
    }
}
