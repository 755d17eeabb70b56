/*
 * Names the codes of fetching an authorization token: success is 0, failures -2 to -14. Unlike the
 * PIN and data codes, none concern user interaction or PIN attempts.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum GetAuthorizationTokenResult
    {
        success = 0,
        invalidAKDSHCardContext = -2,
        invalidAuthenticationTokenBuffer = -3,
        cryptographyFailure = -4,
        cardletAPIFailure = -5,
        cardCommunicationFailure = -6,
        cardNotAvailable = -7,
        cardNotInitialized = -8,
        mutexTimeout = -9,
        mutexFailure = -10,
        unsupportedCardletOperation = -11,
        windowsAPIFailure = -12,
        notEnoughMemory = -13,
        unknownError = -14
    }
}
