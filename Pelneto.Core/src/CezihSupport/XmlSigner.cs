/*
 * Produces an enveloped XML-DSig signature over a whole document or over one element of it, using
 * the certificate's RSA private key. KeyInfo carries the certificate, its issuer and serial
 * number, and its subject name, so a verifier can identify the key. Canonicalization is the
 * standard non-exclusive one, and the reference applies the enveloped-signature transform. Any
 * failure, including a certificate without an RSA private key, comes back as a failed Result
 * prefixed with the class and method name.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Pelneto.Extensions;
using Pelneto.FailureHandling;

namespace Pelneto.CezihSupport
{
    /// <summary>
    /// Signs XML with a certificate that holds its private key (the certificate-store twin of
    /// AdvancedSecurityProvider.SignXml): the result holds only the Signature element.
    /// </summary>
    public static class XmlSigner
    {
        public static Result<XmlDocument> SignXml(X509Certificate2 certificate, XmlDocument doc, string part)
        {
            try
            {
                var keyData = new KeyInfoX509Data();
                keyData.AddCertificate(certificate);
                keyData.AddIssuerSerial(certificate.Issuer, certificate.GetSerialNumberString());
                keyData.AddSubjectName(certificate.Subject);
                var keyInfo = new KeyInfo();
                keyInfo.AddClause(keyData);

                var signedXml = new SignedXml(doc) { SigningKey = certificate.GetRSAPrivateKey(), KeyInfo = keyInfo };
                signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigCanonicalizationUrl;
                // A blank part gives an empty URI, which signs the whole document; otherwise the
                // reference points at the element whose id equals part, e.g. "A1" becomes "#A1".
                var reference = new Reference { Uri = string.IsNullOrWhiteSpace(part) ? string.Empty : "#" + part };
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signedXml.AddReference(reference);
                signedXml.ComputeSignature();
                // doc itself is left unchanged; inserting the returned signature is up to the
                // caller.
                return Result.Ok(signedXml.GetXml().OuterXml.LoadXml());
            }
            catch (Exception ex)
            {
                return Result.Fail<XmlDocument>($"{nameof(XmlSigner)}.{nameof(SignXml)}: {ex.Message}");
            }
        }
    }
}
