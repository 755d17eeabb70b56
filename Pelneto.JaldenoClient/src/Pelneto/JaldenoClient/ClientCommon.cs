/*
 * Shared base for the SOAP clients. It holds the certificate, logger, report handler and
 * cancellation token, installs a process-wide server-certificate callback, and builds the three
 * WCF port clients. Each derived client runs this constructor, then calls one Get...Client method
 * to obtain a channel. That channel uses a named custom binding from configuration, has its
 * identity verifier replaced and is restricted to signing. The callback lives in static
 * ServicePointManager state shared by every instance, so the most recently constructed client
 * decides how server certificates are checked for that HTTPS traffic in the process.
 */
using System;
using Pelneto.Core.Alm;
using Pelneto.Core;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Security;
using PrijavaZarazneBolesti.XDSbRepository;
using PrijavaZarazneBolesti.XDSbRegistry;
using PrijavaZarazneBolesti.XDSbRegistry_ITI57;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Net.Security;
using System.ServiceModel.Security;
using System.IdentityModel.Policy;
using System.ServiceModel.Channels;
using System.Threading;

namespace Pelneto.JaldenoClient
{
    public class ClientCommon
    {
        /// <summary>
        /// Created in the constructor and consulted by RemoteCertificateValidation for every server
        /// certificate presented while this instance's handler is registered.
        /// </summary>
        protected readonly CertificateValidator CertificateValidator;
        protected readonly ILogger Logger;
        protected readonly bool LogXmlEnabled;
        protected readonly X509Certificate2 Certificate2;
        protected readonly IAlmReportFileHandler AlmReporter;
        protected readonly CancellationToken Ct;
        /// <summary>
        /// Guards the swap of the static handler, so two constructors running at once cannot both
        /// add a delegate and leave one behind that is never removed.
        /// </summary>
        private static readonly object s_callbackLock = new object();
        /// <summary>
        /// The delegate this class last added to ServicePointManager, kept so the next constructor
        /// can remove exactly that one before adding its own. It is null before the first
        /// construction, and subtracting null leaves the callback unchanged.
        /// </summary>
        private static RemoteCertificateValidationCallback s_registeredCallback;

        public ClientCommon( X509Certificate2 certificate2, IAlmReportFileHandler almReporter, ILogger logger, bool logXmlEnabled, CancellationToken ct)
        {
            Certificate2 = certificate2;
            AlmReporter = almReporter;
            Logger = logger;
            LogXmlEnabled = logXmlEnabled;
            Ct = ct;
            CertificateValidator = CertificateValidator.CreateCezihOk();

            // must have this event registred as specific enpoint can't verify server certificate and fails with "Cannot find the X.509 certificate using the following search criteria: StoreLocation LocalMachine, StoreName My, X509FindType FindBySerialNumber, FindValue a1dea8505ca54182"
            // Only the most recent client's handler stays registered; a client is made per request.
            lock (s_callbackLock)
            {
                // Remove comes before add. The new delegate is bound to this instance, so later
                // handshakes use this client's validator, logger and report handler, and the
                // previous instance no longer receives calls.
                System.Net.ServicePointManager.ServerCertificateValidationCallback -= s_registeredCallback;
                s_registeredCallback = RemoteCertificateValidation;
                System.Net.ServicePointManager.ServerCertificateValidationCallback += s_registeredCallback;
            }
        }

        /// <summary>
        /// Returns the validator's verdict. On failure it writes a report carrying issuer, subject
        /// and the SslPolicyErrors flags, logs an error and returns false, which makes the TLS
        /// handshake fail. On success it logs issuer and subject at info level and returns true.
        /// </summary>
        protected bool RemoteCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            var whereCall = "ClientCommon.RemoteCertificateValidation";
            var r = CertificateValidator.IsValid(certificate, chain, sslPolicyErrors);

            if(r.Failure)
            {
                var txt = string.Format("Certificate issuer: {0} subject: {1} Errors: {2}", certificate.Issuer, certificate.Subject, sslPolicyErrors);
                AlmReporter.WriteAlmReport(r.Error, AlmCategory.PrijavaZarazne_Bolesti_Certificate_Error, "", "", txt, default, null, AlmReportEnum.PrijavaZarazneBolesti);
                Logger.LogError(whereCall + " Error=" + r.Error + "\n" + txt);
                return false;
            }
            Logger.LogInfo(whereCall + " certificate.issuer: " + certificate.Issuer + " subject: " + certificate.Subject);

            return true;
        }

        /// <summary>
        /// Must use overriden method because base has IdentityVerifier as internal
        /// </summary>
        protected DocumentRepository_PortTypeClient GetDocumentRepositoryClient(string signerMBO, string send2url, string customBindingName)
        {
            // customBindingName must name a customBinding entry in the application configuration;
            // constructing the binding fails if no such entry exists.
            var binding = new CustomBinding(customBindingName);
            // Find returns null when the configured binding has no security element, and the next
            // line would then throw, so each named binding must contain one.
            var security = binding.Elements.Find<SecurityBindingElement>();
            // The replacement verifier's CheckAccess returns true for any identity, so the
            // identity the service presents is not compared with the one expected for the
            // endpoint.
            security.LocalClientSettings.IdentityVerifier = new CustomIdentitiyVerifier();

            // Certificate2 serves both as the client certificate and as the default service
            // certificate for message security.
            var client = new DocumentRepository_PortTypeClient(binding, new EndpointAddress(new Uri(send2url)))
            {
                Endpoint = { Contract = { ProtectionLevel = ProtectionLevel.Sign } }, // must be Sign, otherwise a testenv adds an Encrypt that is invalid (must be Sign or SignAndEncrypt)
                ClientCredentials = { ClientCertificate = { Certificate = Certificate2 }, ServiceCertificate = { DefaultCertificate = Certificate2 } }
            };

            return client;
        }

        /// <summary>
        /// Must use overriden method because base has IdentityVerifier as internal
        /// </summary>
        protected DocumentRegistry_PortTypeClient GetDocumentRegistryClient(string signerMBO, string send2url, string customBindingName)
        {
            // client side ITI-18
            var binding = new CustomBinding(customBindingName);
            // Same construction as GetDocumentRepositoryClient, but for the registry query port
            // that ITI18 uses.
            var security = binding.Elements.Find<SecurityBindingElement>();
            security.LocalClientSettings.IdentityVerifier = new CustomIdentitiyVerifier();

            var client = new DocumentRegistry_PortTypeClient(binding, new EndpointAddress(new Uri(send2url)) )
            {
                Endpoint = { Contract = { ProtectionLevel = ProtectionLevel.Sign } },
                ClientCredentials = { ClientCertificate = { Certificate = Certificate2 }, ServiceCertificate = { DefaultCertificate = Certificate2 } }
            };

            return client;
        }

        /// <summary>
        /// Must use overriden method because base has IdentityVerifier as internal
        /// </summary>
        protected DocumentRegistryUpdate_PortTypeClient GetDocumentRegistryUpdateClient(string signerMBO, string send2url, string customBindingName)
        {
            // Same construction again, but for the registry update port that ITI57 uses.
            var binding = new CustomBinding(customBindingName);
            var security = binding.Elements.Find<SecurityBindingElement>();
            security.LocalClientSettings.IdentityVerifier = new CustomIdentitiyVerifier();

            var client = new DocumentRegistryUpdate_PortTypeClient(binding, new EndpointAddress(new Uri(send2url)))
            {
                Endpoint = { Contract = { ProtectionLevel = ProtectionLevel.Sign } },
                ClientCredentials = { ClientCertificate = { Certificate = Certificate2 }, ServiceCertificate = { DefaultCertificate = Certificate2 } }
            };

            return client;
        }
    }

    /// <summary>
    /// Verifier installed on every binding built above. CheckAccess accepts any identity, while
    /// TryGetIdentity defers to the framework default so an identity can still be derived from the
    /// endpoint address.
    /// </summary>
    class CustomIdentitiyVerifier : IdentityVerifier
    {
        public override bool CheckAccess(EndpointIdentity identity, AuthorizationContext authContext)
        {
            return true;
        }

        public override bool TryGetIdentity(EndpointAddress reference, out EndpointIdentity identity)
        {
            return IdentityVerifier.CreateDefault().TryGetIdentity(reference, out identity);
        }
    }

}
