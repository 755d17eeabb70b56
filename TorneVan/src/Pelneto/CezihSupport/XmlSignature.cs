/*
 * Produces and checks enveloped XML digital signatures over whole documents. SignXML takes the
 * signing key from the certificate itself or, for smart cards, from a CSP key container selected
 * by card id and unlocked with the PIN. It signs the document and appends the Signature element to
 * the same document it returns. VerifyXml requires exactly one Signature element and rebuilds the
 * signer certificate from the first X509Certificate element. It checks the signature and the
 * certificate, returning false with a logged reason when the element checks fail.
 */
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Pelneto.Log;

namespace Pelneto.CezihSupport
{
    public class XmlSignature : IXmlSignature
    {
        private readonly ILogger _logger;
        
        public XmlSignature(ILogger logger)
        {
            _logger = logger;
        }
        
        public bool VerifyXml(XmlDocument xmlDoc)
        {
            const string fn = "XmlSignature.VerifyXml";

            // Create a new SignedXml object and pass it the XML document class.
            SignedXml signedXml = new SignedXml(xmlDoc);

            // Find the "Signature" node and create a new XmlNodeList object.
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");

            // Fail unless exactly one signature was found.
            if (nodeList.Count != 1)
            {
                _logger.LogError(fn + " postoji više Signature elemenata. XmlDocument nije OK.");
                return false;
            }

            // Load the signature node.
            signedXml.LoadXml((XmlElement)nodeList[0]);

            // The lookup is by tag name over the whole document, and the indexer yields null when
            // there is no match, which the next check handles.
            var certNode = xmlDoc.GetElementsByTagName("X509Certificate")[0];
            if (certNode == null)
            {
                _logger.LogError(fn + " ne postoji X509Certificate element. XmlDocument nije OK.");
                return false;
            }

            string certValue = certNode.InnerXml;
            // Invalid base64 content throws FormatException, which is not caught here.
            using (var certificate = new X509Certificate2(System.Convert.FromBase64String(certValue)))
            {
                bool result = signedXml.CheckSignature(certificate, false); // verify signature and validate the certificate
                if (!result)
                {
                    _logger.LogError(fn + " CheckSignature ne prolazi za certifikat " + certificate.SubjectName.Name + " (issuer=" + certificate.IssuerName.Name + "). XmlDocument nije OK.");
                }
                return result;
            }
        }

        public XmlDocument SignXML(XmlDocument xmlUnsigned, X509Certificate2 xCert, SecureString spin, string cardId, SmartCardType smartCardType)
        {
            const string fn = "XmlSignature.SignXML";

            _logger.LogDebug(fn + " started");

            // The certificate, issuer-serial pair and subject name all go into KeyInfo, so the
            // signature carries the X509Certificate element that VerifyXml later reads.
            KeyInfoX509Data keyInfoData = new KeyInfoX509Data();
            keyInfoData.AddCertificate(xCert);
            keyInfoData.AddIssuerSerial(xCert.Issuer, xCert.GetSerialNumberString());
            keyInfoData.AddSubjectName(xCert.Subject);

            SignedXml signedXml;
            // None means the private key comes from the certificate object rather than a smart
            // card CSP.
            if (smartCardType == SmartCardType.None) // natively linkable cert
            {
                KeyInfo keyInfo = new KeyInfo();
                keyInfo.AddClause(keyInfoData);

                signedXml = new SignedXml(xmlUnsigned)
                {
                    SigningKey = xCert.PrivateKey,
                    KeyInfo = keyInfo
                };
            }
            else // only supported SmartCardCert is Rsa certificate
            {
                // Provider names match the ones CezihCardFix uses for the same card types.
                var providerName = (smartCardType == SmartCardType.Akd) ? "AKDSHCard CSP" : "CezihCard CSP";
                // The PIN is supplied through KeyPassword, and cardId selects the key container on
                // the card.
                CspParameters param = new CspParameters(1, providerName)
                {
                    KeyPassword = spin,
                    KeyNumber = 2,
                    KeyContainerName = cardId
                };
                var rsaKey = new RSACryptoServiceProvider(param);
                signedXml = new SignedXml(xmlUnsigned)
                {
                    KeyInfo = new KeyInfo(),
                    SigningKey = rsaKey
                };
            }

            // Add the certificate to the KeyInfo (because it will not be exported with ExportParameters(true) for hardware based keys)
            signedXml.KeyInfo.AddClause(keyInfoData);

            // Inclusive XML canonicalization without comments is applied to SignedInfo before it
            // is signed.
            signedXml.SignedInfo.CanonicalizationMethod = @"http://www.w3.org/TR/2001/REC-xml-c14n-20010315";

            // An empty Uri signs the whole document; the enveloped transform leaves the Signature
            // element out of the digest, so appending it afterwards keeps the digest valid.
            Reference reference = new Reference
            {
                Uri = ""
            };

            signedXml.AddReference(reference);

            XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform(false);
            reference.AddTransform(env);

            signedXml.ComputeSignature();

            // GetXml returns an element owned by another document, so it is imported before being
            // appended under the root.
            xmlUnsigned.DocumentElement.AppendChild(
                xmlUnsigned.ImportNode(signedXml.GetXml(), true));

            _logger.LogDebug(fn + " finished");

            return xmlUnsigned;
        }
    }
}
