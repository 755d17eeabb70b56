/*
 * Signs on behalf of the agent using the certificate given at construction. SignXml delegates
 * whole-document signing to XmlSigner. SignHash signs a message hash that the agent has already
 * computed, falling back to the stored certificate when none is passed.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Pelneto.CezihSupport;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using com.ericsson.healthcare.security;
using com.ericsson.security;

namespace CezihIk.Security
{
    public class XmlDigitalSignatureProviderExt : IXmlDigitalSignatureProviderExt, IXmlDigitalSigProvider
    {
        private readonly ILogger _logger;
        private readonly X509Certificate2 _userCertificate;


        public XmlDigitalSignatureProviderExt(X509Certificate2 userCertificate, ILogger logger)
        {
            _userCertificate = userCertificate;
            _logger = logger;
        }

        public XmlDocument SignXml(XmlDocument xmlDoc, string part)
        {
            _logger.LogDebug2("SignXml requested by ENT IK");

            // On failure only the error is logged, and the result's Value is still returned to the
            // caller.
            Result<XmlDocument> xmlResult = Pelneto.CezihSupport.XmlSigner.SignXml(_userCertificate, xmlDoc, part);
            if (xmlResult.Failure) _logger.LogError(xmlResult.Error);

            return xmlResult.Value;
        }

        public string SignHash(byte[] messageHash, X509Certificate2 clientCertificate)
        {
            string method = nameof(XmlDigitalSignatureProviderExt) + ".SignHash";
            _logger.LogDebug2(method + " requested");

            // The message senders pass the smart card or configured certificate here, and the
            // stored certificate is used only when that is null.
            if (clientCertificate == null) clientCertificate = _userCertificate;
            // A null hash is logged but still passed to the signing implementation.
            if (messageHash == null) _logger.LogError(method + " messageHash is null ???");

            string result = XmlDigitalSignatureProviderExtImpl.SignHash(messageHash, clientCertificate);

            // The signed hash is written to the debug log in full.
            _logger.LogDebug2(method + " signedHash=" + result);
            return result;
        }
    }
}
