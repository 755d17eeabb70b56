/*
 * Reports as a bool whether the certificate registry fix for a card id succeeded.
 */
namespace Pelneto.CezihSupport
{
    public interface ICezihCardFix
    {
        bool FixCertificateRegistry(string cardId);
    }
}
