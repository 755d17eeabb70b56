/*
 * Adds to ISecurityProviderData the card type, a SecureString PIN, setup from a plain PIN and
 * optional card id, certificate access, a card id check and PIN verification.
 */
using Pelneto.Core;
using Pelneto.FailureHandling;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Pelneto.CezihSupport
{
    public interface ISecurityProvider : ISecurityProviderData
    {
        SmartCardType SmartCardType { get; }
        SecureString Pin { get; }
        void Initialize(string pin, string cardId = null);
        X509Certificate GetX509Certificate(bool skipVerification = false);
        bool CheckCardId();
        bool VerifyPin(string pin);
    }
}
