/*
 * Calls the UpitOCijepnimKartonimaIzabranogLijecnika operation over the custom signed binding and
 * maps its reply into DTOs wrapped in a Result. The constructor stores the endpoint, client
 * certificate, timeouts, logger and cancellation token, and hooks a process-wide server
 * certificate callback. Each query builds a new SOAP client through GetClient, creates the request
 * with CijepniKartonLijecnikaRequestHelper, awaits the call and converts the reply with
 * CijepniKartonLijecnikaResponseHelper. Any exception, including one thrown from GetClient, is
 * logged and turned into a failed Result, so callers never see it thrown.
 */
using Pelneto.Cezih;
using Pelneto.Cezdlih;
using Pelneto.CijepniKartonLijecnika.CijepniKartonLijecnikaServiceReference;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Security;
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Pelneto.CijepniKartonLijecnika
{
    public class CijepniKartonLijecnikaClient : ICijepniKartonLijecnikaClient
    {
        /// <summary>
        /// Built once in the constructor by CreateCezihOk and used by IsCertificateValid for every
        /// server certificate.
        /// </summary>
        readonly CertificateValidator _certificateValidator;
        private readonly ILogger _logger;
        private readonly bool _logXmlEnabled;
        private readonly Uri _cijepniKartonLijecnikaWsUri;
        private readonly System.Security.Cryptography.X509Certificates.X509Certificate2 _certificate2;
        private TimeSpan _openTimeout;
        private TimeSpan _sendTimeout;
        private TimeSpan _closeTimeout;
        /// <summary>
        /// Captured at construction and checked once per call, just before sending, not during the
        /// await.
        /// </summary>
        private CancellationToken _ct;

        /// <summary>
        /// Returns Ok with the mapped response, or Fail when cancellation was requested or anything
        /// threw. logXml only lets a single call opt out of the XML logging that GetClient would
        /// otherwise enable.
        /// </summary>
        public async Task<Result<CijepniKartonLijecnikaResponseDTO>> UpitOCijepnimKartonimaIzabranogLijecnikaAsync(string porukaID,
                                                                                                                   string sifraLijecnika,
                                                                                                                   int sifraVrsteCjepivo,
                                                                                                                   bool logXml = true)
        {
            string op = $"CijepniKartonLijecnikaClient.UpitOCijepnimKartonimaIzabranogLijecnikaAsync porukaID={porukaID}";
            try
            {
                using (CEZDLIHWS_CijepniKartonLijecnikaSoapClient client = GetClient(logXml))
                {
                    var request = CijepniKartonLijecnikaRequestHelper.CreateCijepniKartonLijecnikaRequest(
                                                                                porukaID, sifraLijecnika, sifraVrsteCjepivo);

                    // Checked after the client and request are built, so a cancelled token still
                    // costs one client construction but sends nothing.
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<CijepniKartonLijecnikaResponseDTO>($"{op} CancellationRequested");
                    }
                    _logger.LogDebug2($"{op} prije {nameof(client.UpitOCijepnimKartonimaIzabranogLijecnikaAsync)}");

                    // ConfigureAwait(false) lets the continuation run on any thread, so nothing
                    // after this point relies on a captured context.
                    var cijepniKartonLijecnikaResponse = (await client.UpitOCijepnimKartonimaIzabranogLijecnikaAsync(
                                 request).ConfigureAwait(false)).UpitOCijepnimKartonimaIzabranogLijecnikaResult;

                    // The response helper returns null for an absent list, so the DTO can carry
                    // null person or error lists.
                    return Result.Ok(new CijepniKartonLijecnikaResponseDTO(
                        cijepniKartonLijecnikaResponse.identifikatorOdgovor.PorukaID,
                        cijepniKartonLijecnikaResponse.identifikatorOdgovor.VrijemeZaprimanjaZahtjeva,
                        cijepniKartonLijecnikaResponse.identifikatorOdgovor.VrijemeSlanja,
                        cijepniKartonLijecnikaResponse.StatusOdgovora,
                        CijepniKartonLijecnikaResponseHelper.GetListaOsoba(cijepniKartonLijecnikaResponse.ListaOsoba),
                        CijepniKartonLijecnikaResponseHelper.GetListaGreska(cijepniKartonLijecnikaResponse.ListaGresaka)));
                }
            }
            catch (Exception exc)
            {
                // Only the exception message reaches the Result; the full exception goes to the
                // log.
                _logger.LogException(op, exc);
                return Result.Fail<CijepniKartonLijecnikaResponseDTO>(exc.Message);
            }
        }

        public CijepniKartonLijecnikaClient(Uri cijepniKartonLijecnikaWsUri,
                                     System.Security.Cryptography.X509Certificates.X509Certificate2 certificate2,
                                     TimeSpan openTimeout,
                                     TimeSpan sendTimeout,
                                     TimeSpan closeTimeout,
                                     ILogger logger,
                                     bool logXmlEnabled,
                                     CancellationToken ct)
        {
            _cijepniKartonLijecnikaWsUri = cijepniKartonLijecnikaWsUri;
            _certificate2 = certificate2;
            _openTimeout = openTimeout;
            _sendTimeout = sendTimeout;
            _closeTimeout = closeTimeout;
            _logger = logger;
            _logXmlEnabled = logXmlEnabled;
            _ct = ct;

            _certificateValidator = CertificateValidator.CreateCezihOk();

            _logger.LogInfo($"{nameof(CijepniKartonLijecnikaClient)} cijepniKartonLijecnikaWsUri={cijepniKartonLijecnikaWsUri}");
            // ServicePointManager's callback is static, so this handler sees every HTTPS server
            // certificate validated in the process, not only this service's. Each constructed
            // client adds another handler.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += IsCertificateValid;
        }

        /// <summary>
        /// Delegates the decision to the CertificateValidator. On failure it logs issuer, subject
        /// and SSL policy errors and rejects the connection; on success it logs at info level and
        /// accepts.
        /// </summary>
        private bool IsCertificateValid(object sender,
                                        System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                                        System.Security.Cryptography.X509Certificates.X509Chain chain,
                                        System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            string op = $"{nameof(CijepniKartonLijecnikaClient)}.{nameof(IsCertificateValid)}";
            var r = _certificateValidator.IsValid(certificate, chain, sslPolicyErrors);
            if (r.Failure)
            {
                _logger.LogError($"{op} Error={r.Error}\nCertificate issuer: {certificate.Issuer} subject: {certificate.Subject} Errors: {sslPolicyErrors}");
                return false;
            }
            _logger.LogInfo($"{op} certificate.issuer: {certificate.Issuer} subject: {certificate.Subject}");
            return true;
        }

        /// <summary>
        /// Creates a new SOAP client per call with the custom binding and the stored certificate;
        /// the calling method owns and disposes it.
        /// </summary>
        private CEZDLIHWS_CijepniKartonLijecnikaSoapClient GetClient(bool logXml = true)
        {
            var binding = ConnectionHelper.CreateCustomBinding(_openTimeout, _sendTimeout, _closeTimeout);
            Uri callUri = _cijepniKartonLijecnikaWsUri;
            EndpointAddress endpointAddress = new EndpointAddress(callUri);

            CEZDLIHWS_CijepniKartonLijecnikaSoapClient CijepniKartonLijecnikaClient = new CEZDLIHWS_CijepniKartonLijecnikaSoapClient(binding, endpointAddress);
            // Sign makes WCF sign message parts without encrypting them.
            CijepniKartonLijecnikaClient.Endpoint.Contract.ProtectionLevel = System.Net.Security.ProtectionLevel.Sign;
            CijepniKartonLijecnikaClient.ClientCredentials.ClientCertificate.Certificate = _certificate2;

            WcfCertificateCijepniKartonLijecnika wcfc = new WcfCertificateCijepniKartonLijecnika();
            // A failed Result from SetCertificate aborts client creation with an exception, which
            // the calling method catches and returns as a failed Result.
            var r = wcfc.SetCertificate(CijepniKartonLijecnikaClient);
            if (r.Failure)
            {
                throw new Exception($"{nameof(CijepniKartonLijecnikaClient)}.{nameof(GetClient)} ne mogu postaviti certifikat");
            }

            // XML logging needs all three conditions: enabled at construction, not refused by the
            // caller, and the logger's level including the Xml flag.
            if (_logXmlEnabled && logXml && _logger.LogLevel.HasFlag(LogLevel.Xml))
            {
                LogEndpointBehavior lxb = new LogEndpointBehavior(new LogMessageInspector(_logger));
                CijepniKartonLijecnikaClient.Endpoint.Behaviors.Add(lxb);
            }
            return CijepniKartonLijecnikaClient;
        }
    }
}
