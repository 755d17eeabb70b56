/*
 * Names the status codes of the card data reads, 0 for success and -2 to -22 for failures, which
 * cover buffer size, card access and PIN outcomes. dataBufferNotBigEnough (-16) means the caller's
 * buffer was too small for the item.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum GetDataResult
    {
        success = 0,
        invalidAKDSHCardContext = -2,
        invalidDataSizeParameter = -3,
        cardNotAvailable = -4,
        cryptographyFailure = -5,
        cardCommunicationFailure = -6,
        dataTagNotRecognized = -7,
        userInteractionNotAllowed = -8,
        userAborted = -9,
        cardLocked = -10,
        cardNotInitialized = -11,
        userAuthenticationFailure = -12,
        userAuthenticationFailure_2AttemptsLeft = -13,
        userAuthenticationFailure_1AttemptLeft = -14,
        cardletAPIFailure = -15,
        dataBufferNotBigEnough = -16,
        mutexTimeout = -17,
        mutexFailure = -18,
        internalUIError = -19,
        windowsAPIFailure = -20,
        notEnoughMemory = -21,
        unknownError = -22,

        /// <summary>
        /// Alias sharing -2 with invalidAKDSHCardContext, so Enum.ToString() on -2 may return
        /// either name.
        /// </summary>
        invalidContext = invalidAKDSHCardContext
    }
}
