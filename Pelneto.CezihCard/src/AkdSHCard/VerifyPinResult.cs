/*
 * Names the outcomes of a PIN check, 0 for success and -2 to -19 for failures. The values differ
 * from ChangePinResult for matching names: cardLocked is -10 in both, but
 * userInteractionNotAllowed is -4 here and -6 there, so codes cannot be cast across the two enums.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum VerifyPinResult
    {
        success = 0,
        invalidAKDSHCardContext = -2,
        cardNotAvailable = -3,
        userInteractionNotAllowed = -4,
        cryptographyFailure = -5,
        cardCommunicationFailure = -6,
        userAborted = -7,
        cardletAPIFailure = -8,
        cardNotInitialized = -9,
        cardLocked = -10,
        userAuthenticationFailure = -11,
        userAuthenticationFailure_2AttemptsLeft = -12,
        userAuthenticationFailure_1AttemptLeft = -13,
        mutexTimeout = -14,
        mutexFailure = -15,
        internalUIError = -16,
        windowsAPIFailure = -17,
        notEnoughMemory = -18,
        unknownError = -19
    }
}
