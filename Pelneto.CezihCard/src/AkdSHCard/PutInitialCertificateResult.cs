/*
 * Names the codes of writing the initial certificate to the card: 0 for success and -2 to -12 for
 * failures, none of which concern the PIN or user interaction.
 */
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
    [PublicAPI]
    public enum PutInitialCertificateResult
    {
        success = 0,
        invalidAKDSHCardContext = -2,
        cardletAPIFailure = -3,
        cardCommunicationFailure = -4,
        cardNotAvailable = -5,
        cardNotInitialized = -6,
        mutexTimeout = -7,
        mutexFailure = -8,
        unsupportedCardletOperation = -9,
        windowsAPIFailure = -10,
        notEnoughMemory = -11,
        unknownError = -12
    }
}
