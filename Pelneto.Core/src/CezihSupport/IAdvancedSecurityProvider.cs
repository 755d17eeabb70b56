/*
 * Extends ISecurityProvider with disposable card and certificate work. It reads the card and gets
 * the X509 certificate, optionally checking whether the card changed. It signs XML and signs
 * messages either attached or detached, with a matching verify for each. It can also save to a
 * file with an optional password, probe the card type or the inserted card, expose certificate
 * details and clear an internal cache.
 */
using Pelneto.Core;
using Pelneto.FailureHandling;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace Pelneto.CezihSupport
{
    public interface IAdvancedSecurityProvider : ISecurityProvider, IDisposable
    {
        string ReadCard();
        X509Certificate2 GetX509Certificate2(bool checkCardChanged = false);
        XmlDocument SignXml(XmlDocument doc, string part);
        byte[] SignMessage(byte[] message);

        bool VerifyMessage(byte[] encodedSignedCms);
        bool SaveToFile(string fileName, string password = "");

        byte[] DetachedSignMessage(byte[] message);
        bool VerifyDetachedMessage(byte[] originalContent, byte[] encodedMessage);
        
        SmartCardType ProbeSmartCardType();
        
        ISmartCard ProbeInsertedCard();

        string IssuerSerialDecimal { get; }
        string CertSerialNo { get; }
        string CertSubject { get; }
        string DigestAlgorithm { get; }

        void DisposeInternalCache();

        void TryCertificateFix(string op = "");
        
    }
}
