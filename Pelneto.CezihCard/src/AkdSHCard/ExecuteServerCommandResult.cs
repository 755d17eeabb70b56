/*
 * Names the status codes of running a server command on the card: success is 0 and failures take
 * -2 to -15, skipping -1. Casting a native int to this enum gives the matching name.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum ExecuteServerCommandResult
    {
        success = 0,
        invalidAKDSHCardContext = -2,
        cryptographyFailure = -3,
        cardletAPIFailure = -4,
        invalidPIN = -5,
        cardNotInitialized = -6,
        cardLocked = -7,
        cardCommunicationFailure = -8,
        cardNotAvailable = -9,
        mutexTimeout = -10,
        mutexFailure = -11,
        unsupportedCardletOperation = -12,
        windowsAPIFailure = -13,
        notEnoughMemory = -14,
        unknownError = -15
    }
}
