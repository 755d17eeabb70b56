/*
 * Hands the constructor's certificate to the agent as the TLS client certificate on each request
 * and logs every request at debug level.
 */
using System.Security.Cryptography.X509Certificates;
using Pelneto.Log;
using com.ericsson.healthcare.security;

namespace CezihIk.Security
{
    public class SSLCertificateProviderExt : ISSLCertificateProviderExt
    {
        private readonly X509Certificate _userCertificate;
        private readonly ILogger _logger;

        public SSLCertificateProviderExt(X509Certificate userCertificate, ILogger logger)
        {
            _userCertificate = userCertificate;
            _logger = logger;
        }

        public X509Certificate SSLCertificate()
        {
            _logger.LogDebug2("SSLCertificate request by ENT IK");

            return _userCertificate;
        }
    }
}
