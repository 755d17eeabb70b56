/*
 * Gets CEZIH certificates either from a smart card with a SecureString PIN, or from a certificate
 * store by subject plus serial, by serial alone, by distinguished name or by card MBO; it also
 * installs from a file and uninstalls by serial number.
 */
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Pelneto.CezihSupport
{
    public interface ICezihCertificate
    {
        X509Certificate GetX509Certificate(ISmartCard cezihSmartCard, SecureString pin);

        X509Certificate2 GetX509Certificate2(ISmartCard cezihSmartCard, SecureString pin);

        X509Certificate2 GetX509Certificate2FromStore(string certSubject, string certSerialNo);

        X509Certificate2 GetFromStoreBySerialNo(string certSerialNo);

        X509Certificate2 GetFromStoreByDN(string distinguishedName);

        X509Certificate2 GetCertFromStoreByCardMbo(string cardMbo);

        void Install(string fileName);

        void UnInstall(string certSerialNo);
    }
}
