/*
 * Signs a precomputed hash with a client certificate and returns a string, or signs a named part
 * of an XmlDocument.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace Pelneto.CezihSupport
{
    public interface IXmlDigitalSigProvider
    {
        string SignHash(byte[] messageHash, X509Certificate2 clientCertificate);
        XmlDocument SignXml(XmlDocument doc, string part);
    }
}
