/*
 * Sends a single test record to the importer SOAP service over HTTPS with a client certificate and
 * returns the service's error flag and message as a Result. ImportTestaAsync maps
 * ImporterRequestDTO onto the generated Test type, builds a new client through GetClient and
 * awaits the service's ImportTestaAsync. The constructor registers a process-wide server
 * certificate callback. Rejected certificates, like call exceptions, are reported through the ALM
 * report handler as well as the logger. Exceptions never escape ImportTestaAsync; they become
 * failed Results.
 */
using Pelneto.Cezih;
using Pelneto.Cezdlih;
using CovidImporterServiceReference;
using Pelneto.Core.Alm;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Security;
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Pelneto.CovidImporter
{
    public class CovidImporterClient : ICovidImporterClient
    {
        readonly CertificateValidator _certificateValidator;
        private readonly ILogger _logger;
        private readonly bool _logXmlEnabled;
        private readonly Uri _importerWsUri;
        private readonly System.Security.Cryptography.X509Certificates.X509Certificate2 _certificate2;
        /// <summary>
        /// Receives a report for every exception in ImportTestaAsync and every rejected server
        /// certificate.
        /// </summary>
        private readonly IAlmReportFileHandler _almReporter;
        private readonly CancellationToken _ct;

        public CovidImporterClient(Uri importerWsUri,
                                   System.Security.Cryptography.X509Certificates.X509Certificate2 certificate2,
                                   IAlmReportFileHandler almReporter,
                                   ILogger logger,
                                   bool logXmlEnabled,
                                   CancellationToken ct)
        {
            _importerWsUri = importerWsUri;
            _certificate2 = certificate2;
            _almReporter = almReporter;
            _logger = logger;
            _logXmlEnabled = logXmlEnabled;
            _ct = ct;
            _certificateValidator = CertificateValidator.CreateCezihOk();

            // The callback is static and process-wide, so this handler also judges certificates
            // for unrelated HTTPS traffic, and each constructed client adds another handler.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += IsCertificateValid;
        }

        /// <summary>
        /// Ok only means the service answered. The answer can still report an error through Greska,
        /// which the caller must check.
        /// </summary>
        public async Task<Result<ImporterResponseDTO>> ImportTestaAsync(ImporterRequestDTO importerRequestDTO,
                                                                      bool logXml = true)
        {
            string op = $"{nameof(CovidImporterClient)}.{nameof(ImportTestaAsync)} porukaID={1}";
            // Copies each DTO field onto the matching Test property without validation, so unset
            // optional fields are sent with their defaults.
            Test test = new Test
            {
                datrez = importerRequestDTO.DatumRezultata,
                dattest = importerRequestDTO.VrijemeTesta,
                dzusiftest = importerRequestDTO.SifZdrUstanove,
                osdatrod = importerRequestDTO.DatRodjenja,
                osdrz = importerRequestDTO.DrzavaPrebivalista,
                osime = importerRequestDTO.Ime,
                osmbo = importerRequestDTO.Mbo,
                osoib = importerRequestDTO.Oib,
                osprezime = importerRequestDTO.Prezime,
                oznakaTesta = importerRequestDTO.OznakaTesta,
                rez = importerRequestDTO.RezultatTesta,
                TproizId = importerRequestDTO.TestId,
                VrTestId = importerRequestDTO.VrstaTesta
            };
            var uri = GetUri();

            try
            {
                using (ImporterSoapClient client = GetClient(uri, logXml))
                {
                    // Checked after the client is built so a cancelled token sends nothing; the
                    // await itself is not cancellable.
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<ImporterResponseDTO>($"{op} CancellationRequested");
                    }
                    _logger.LogDebug2($"{op} prije {nameof(client.ImportTestaAsync)} uri={uri}");

                    // Awaited without ConfigureAwait(false), so the continuation resumes on the
                    // caller's context when one exists.
                    Odgovor odg = (await client.ImportTestaAsync(test)).Body.ImportTestaResult;

                    return Result.Ok(new ImporterResponseDTO(odg.Greska, odg.Poruka));
                }
            }
            catch (Exception exc)
            {
                // Call failures are filed under AlmCategory.HttpGet with empty detail fields
                // before logging.
                _almReporter.WriteAlmReport(exc, AlmCategory.HttpGet, string.Empty, string.Empty, string.Empty, default, default, AlmReportEnum.None);
                _logger.LogException(op, exc);
                return Result.Fail<ImporterResponseDTO>(exc.Message);
            }
        }

        /// <summary>
        /// Rejects the certificate when the validator fails, after sending issuer, subject and SSL
        /// policy errors to both the ALM report and the error log.
        /// </summary>
        private bool IsCertificateValid(object sender, 
                                        System.Security.Cryptography.X509Certificates.X509Certificate certificate, 
                                        System.Security.Cryptography.X509Certificates.X509Chain chain, 
                                        System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            string op = "CovidImporterClient.IsCertificateValid";
            var r = _certificateValidator.IsValid(certificate, chain, sslPolicyErrors);
            if (r.Failure)
            {
                string info = $"Certificate issuer: {certificate.Issuer} subject: {certificate.Subject} Errors: {sslPolicyErrors}";
                _almReporter.WriteAlmReport(r.Error, AlmCategory.ServiceErrorResponseCause, string.Empty, string.Empty, info);
                _logger.LogError($"{op} Error={r.Error}\n{info}");
                return false;
            }
            _logger.LogInfo($"{op} certificate.issuer: {certificate.Issuer} subject: {certificate.Subject}");
            return true;
        }

        private Uri GetUri() => _importerWsUri;

        /// <summary>
        /// Uses BasicHttpBinding with transport security only: TLS with a client certificate and no
        /// message-level signing, unlike the custom binding from ConnectionHelper.
        /// </summary>
        private ImporterSoapClient GetClient(Uri wsUri, bool logXml = true)
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.Security.Mode = BasicHttpSecurityMode.Transport;
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;

            EndpointAddress endpointAddress = new EndpointAddress(wsUri);

            ImporterSoapClient client = new ImporterSoapClient(binding, endpointAddress);
            client.ClientCredentials.ClientCertificate.Certificate = _certificate2;

            if (_logXmlEnabled && logXml && _logger.LogLevel.HasFlag(LogLevel.Xml))
            {
                LogEndpointBehavior lxb = new LogEndpointBehavior(new LogMessageInspector(_logger));
                client.Endpoint.Behaviors.Add(lxb);
            }
            return client;
        }
    }
}
