/*
 * Adds two ways to fill the provider's cache: from the inserted card, or from a supplied card id,
 * MBO, name and surname.
 */
using System.Net.NetworkInformation;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using Pelneto.Log;
using Pelneto.Core;
using Pelneto.FailureHandling;


namespace Pelneto.CezihSupport
{
    public interface ICachedSecurityProvider : IAdvancedSecurityProvider
    {
        string InitCacheFromCard();
        string InitCache(string cardId, string cardMbo, string cardName, string cardSurname);
    }
}
