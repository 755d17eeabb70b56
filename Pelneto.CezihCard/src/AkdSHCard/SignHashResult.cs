/*
 * Names the status codes of signing a hash, 0 for success and -2 to -25 for failures. The
 * parameter codes (-3 to -6) and signatureBufferNotBigEnough (-19) point at the caller's
 * arguments, while the user authentication codes tell a plain failure apart from one with two or
 * one attempts left.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum SignHashResult
    {
        success = 0,
        invalidAKDSHCardContext = -2,
        invalidHashParameter = -3,
        invalidSignatureSizeParameter = -4,
        invalidHashTypeParameter = -5,
        invalidHashSize = -6,
        cardletAPIFailure = -7,
        cardNotAvailable = -8,
        cryptographyFailure = -9,
        hashCalculationFailure = -10,
        cardCommunicationFailure = -11,
        userAborted = -12,
        cardNotInitialized = -13,
        cardLocked = -14,
        userAuthenticationFailure = -15,
        userAuthenticationFailure_2AttemptsLeft = -16,
        userAuthenticationFailure_1AttemptLeft = -17,
        userInteractionNotAllowed = -18,
        signatureBufferNotBigEnough = -19,
        mutexTimeout = -20,
        mutexFailure = -21,
        internalUIError = -22,
        windowsAPIFailure = -23,
        notEnoughMemory = -24,
        unknownError = -25
    }
}
