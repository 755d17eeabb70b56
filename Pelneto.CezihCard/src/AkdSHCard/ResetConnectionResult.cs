/*
 * Codes of resetting the card connection: 0 for success, -2 to -11 for failures;
 * registryOperationFailure (-7) appears in no other result enum here.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum ResetConnectionResult
    {
        success = 0,
        invalidAKDSHCardContext = -2,
        cardNotAvailable = -3,
        cardCommunicationFailure = -4,
        cryptographyFailure = -5,
        windowsAPIFailure = -6,
        registryOperationFailure = -7,
        mutexTimeout = -8,
        mutexFailure = -9,
        notEnoughMemory = -10,
        unknownError = -11
    }
}
