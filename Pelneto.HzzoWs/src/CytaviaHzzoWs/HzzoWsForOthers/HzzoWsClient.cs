#pragma warning disable 1591

// ClientForOthers (over the unused ServiceReference1 copy, left out of the build) is built only with CLIENT_FOR_OTHERS.
#if CLIENT_FOR_OTHERS
namespace CytaviaHzzoWs.HzzoWsForOthers
{
    using Pelneto.HzzoWs;
    using Pelneto.Log;
    using Newtonsoft.Json;
    using ServiceReference1;
    using System;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Security;
    using System.Threading.Tasks;

    /// <summary>
    /// Async client for the supplementary-insurance lookup. Every failure is caught and returned as
    /// an HzzoWsResult with a numeric error code, so callers never see an exception from it.
    /// </summary>
    public class ClientForOthers
    {
        private readonly ILogger _logger;

        public ClientForOthers(ILogger logger = null)
        {
            _logger = logger ?? CommonResources.Logger;
        }

        /// <summary>
        /// Error codes: -103 for a SOAP fault with detail text, -102 for a SOAP fault without it,
        /// -101 for a WebException, -111 for anything else. On success the service result is
        /// serialized to JSON into Result and the error fields are empty.
        /// </summary>
        public async Task<IHzzoWsResult> DohvatiOthersAsync(string osiguravateljSifra, string pacijentOib)
        {
            // Both identifiers go into every log line written for this call.
            var queryString = "ClientForOthers.DohvatiOthersAsync('" + osiguravateljSifra + "', '" + pacijentOib + "')";

            string logMessage;
            try
            {
                var infoOthersClient = GetInfoOthersClient();

                // A new client is built for each call and is closed, or aborted, when the call
                // ends.
                try
                {
                    var rezultat = await infoOthersClient.DohvatiOthersAsync(osiguravateljSifra, pacijentOib);
                    var rezultatJson = JsonConvert.SerializeObject(rezultat);
                    _logger.LogDebug(queryString + " gotov", () => rezultatJson);
                    return new HzzoWsResult(rezultatJson);
                }
                finally
                {
                    try
                    {
                        infoOthersClient.Close();
                    }
                    catch
                    {
                        infoOthersClient.Abort();
                    }
                }
            }
            catch (System.Web.Services.Protocols.SoapException soapEx)
            {
                // When the fault carries detail text, that text is returned ahead of the message,
                // separated by a newline.
                if (!string.IsNullOrWhiteSpace(soapEx.Detail.InnerText))
                {
                    logMessage = soapEx.Message;
                    // Every "??" in the fault message becomes "dj". The replaced text is used in
                    // both the log entry and the returned message.
                    if (logMessage.Contains("??"))
                    {
                        logMessage = logMessage.Replace("??", "dj");
                    }

                    _logger.LogInfo($"{queryString} {logMessage}");
                    return new HzzoWsResult("-103", soapEx.Detail.InnerText + "\n" + logMessage);
                }
                else
                {
                    _logger.LogInfo($"{queryString} {soapEx.Message}");
                    return new HzzoWsResult("-102", soapEx.Message);
                }
            }
            catch (WebException wEx)
            {
                _logger.LogException(queryString, wEx);
                return new HzzoWsResult("-101", wEx.Message);
            }
            catch (Exception ex)
            {
                // When there is an inner exception, its message is appended in parentheses to both
                // the log text and the returned message, e.g. "outer (inner)".
                if (ex.InnerException != null)
                {
                    var innerException = ex.InnerException.Message;
                    _logger.LogException($"{queryString} ({innerException})", ex);
                    return new HzzoWsResult("-111", $"{ex.Message} ({innerException})");
                }
                else
                {
                    _logger.LogException(queryString, ex);
                    return new HzzoWsResult("-111", ex.Message);
                }
            }
        }

        /// <summary>
        /// The binding uses HTTPS for transport and signs the SOAP message with the client
        /// certificate. Transport-level client authentication is off, so the certificate travels
        /// only in the message.
        /// </summary>
        private static InfoOthersClient GetInfoOthersClient()
        {
            var binding = new WSHttpBinding()
            {
                Security =
                {
                    Message =
                    {
                        ClientCredentialType = MessageCredentialType.Certificate
                    },
                    Mode = SecurityMode.TransportWithMessageCredential,
                    Transport =
                    {
                        ClientCredentialType = HttpClientCredentialType.None
                    }
                }
            };

            var endPoint = new EndpointAddress(CommonResources.HzzoInfoOthersServiceUrl);

            var client = new InfoOthersClient(binding, endPoint)
            {
                ClientCredentials =
                {
                    ClientCertificate =
                    {
                        Certificate = CommonResources.MyX509Certificate2
                    },
                    ServiceCertificate =
                    {
                        Authentication =
                        {
                            CertificateValidationMode = X509CertificateValidationMode.PeerTrust
                        }
                    }
                }
            };

            return client;
        }
    }
}
#endif

#region original source code

namespace CytaviaHzzoWs.HzzoWsForOthers
{
    using Pelneto.HzzoWs;
    using Pelneto.Log;
    using Newtonsoft.Json;
    using System;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Security;
    using InfoOthersServiceReference = Pelneto.HzzoWs.InfoOthersServiceReference;

    /// <summary>
    /// Synchronous client with the same error-code scheme as ClientForOthers. Each call opens the
    /// WCF client in a using block, so it is disposed on both success and failure.
    /// </summary>
    public class HzzoWsClientForOthers : IHzzoWsClientForOthers
    {
        private readonly ILogger _logger;

        public HzzoWsClientForOthers(ILogger logger = null)
        {
            _logger = logger ?? CommonResources.Logger;
        }

        #region stari WSDL

        /// <summary>
        /// Same security setup as ClientForOthers: a message-level client certificate over HTTPS,
        /// and a PeerTrust check on the service certificate.
        /// </summary>
        private static InfoOthersServiceReference.InfoOthersClient GetInfoOthersClient()
        {
            var binding = new WSHttpBinding()
            {
                Security =
                {
                    Message =
                    {
                        ClientCredentialType = MessageCredentialType.Certificate
                    },
                    Mode = SecurityMode.TransportWithMessageCredential,
                    Transport =
                    {
                        ClientCredentialType = HttpClientCredentialType.None
                    }
                }
            };

            var endPoint = new EndpointAddress(CommonResources.HzzoInfoOthersServiceUrl);

            var client = new InfoOthersServiceReference.InfoOthersClient(binding, endPoint)
            {
                ClientCredentials =
                {
                    ClientCertificate =
                    {
                        Certificate = CommonResources.MyX509Certificate2
                    },
                    ServiceCertificate =
                    {
                        Authentication =
                        {
                            CertificateValidationMode = X509CertificateValidationMode.PeerTrust
                        }
                    }
                }
            };

            return client;
        }

        public IHzzoWsResult DohvatiOthers(string osiguravateljSifra, string pacijentOib)
        {
            var queryString = "HzzoWsClientForOthers.DohvatiOthers('" + osiguravateljSifra + "', '" + pacijentOib + "')";

            string logMessage;
            try
            {
                using (var client = GetInfoOthersClient())
                {
                    // The call is logged before the request, so a hang or timeout can be seen in
                    // the log without a closing "gotov" entry.
                    _logger.LogInfo(queryString);
                    var rezultat = client.DohvatiOthers(osiguravateljSifra, pacijentOib);
                    var rezultatJson = JsonConvert.SerializeObject(rezultat);
                    // The JSON is passed through a delegate, which lets the logger skip it when
                    // debug output is off.
                    _logger.LogDebug(queryString + " gotov", () => rezultatJson);
                    return new HzzoWsResult(rezultatJson);
                }
            }
            catch (System.Web.Services.Protocols.SoapException soapEx)
            {
                if (!string.IsNullOrWhiteSpace(soapEx.Detail.InnerText))
                {
                    logMessage = soapEx.Message;
                    if (logMessage.Contains("??"))
                    {
                        logMessage = logMessage.Replace("??", "dj");
                    }

                    _logger.LogInfo($"{queryString} {logMessage}");
                    return new HzzoWsResult("-103", soapEx.Detail.InnerText + "\n" + logMessage);
                }
                else
                {
                    _logger.LogInfo($"{queryString} {soapEx.Message}");
                    return new HzzoWsResult("-102", soapEx.Message);
                }
            }
            catch (WebException wEx)
            {
                _logger.LogException(queryString, wEx);
                return new HzzoWsResult("-101", wEx.Message);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    var innerException = ex.InnerException.Message;
                    _logger.LogException(queryString + " (" + innerException + ")", ex);
                    return new HzzoWsResult("-111", ex.Message + " (" + innerException + ")");
                }
                else
                {
                    _logger.LogException(queryString, ex);
                    return new HzzoWsResult("-111", ex.Message);
                }
            }
        }

        /// <summary>
        /// Authorizes a charge. The log text holds only the method name, not the patient or amount
        /// data.
        /// </summary>
        public IHzzoWsResult AutorizacijaOthers(string osiguravateljSifra, string pacijentOib, string brojKartice, DateTime datTrosak, decimal transIznos, short transTip, string ustanovaSifra)
        {
            var queryString = "HzzoWsClientForOthers.AutorizacijaOthers()";

            string logMessage;
            try
            {
                using (var client = GetInfoOthersClient())
                {
                    _logger.LogInfo(queryString);
                    var rezultat = client.AutorizacijaOthers(osiguravateljSifra, pacijentOib, brojKartice, datTrosak, transIznos, transTip, ustanovaSifra);
                    var rezultatJson = JsonConvert.SerializeObject(rezultat);
                    _logger.LogDebug(queryString + " gotov", () => rezultatJson);
                    return new HzzoWsResult(rezultatJson);
                }
            }
            catch (System.Web.Services.Protocols.SoapException soapEx)
            {
                if (!string.IsNullOrWhiteSpace(soapEx.Detail.InnerText))
                {
                    logMessage = soapEx.Message;
                    if (logMessage.Contains("??"))
                    {
                        logMessage = logMessage.Replace("??", "dj");
                    }

                    _logger.LogInfo(queryString + " " + logMessage);
                    return new HzzoWsResult("-103", soapEx.Detail.InnerText + "\n" + logMessage);
                }
                else
                {
                    _logger.LogInfo(queryString + " " + soapEx.Message);
                    return new HzzoWsResult("-102", soapEx.Message);
                }
            }
            catch (WebException wEx)
            {
                _logger.LogException(queryString, wEx);
                return new HzzoWsResult("-101", wEx.Message);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    var innerException = ex.InnerException.Message;
                    _logger.LogException(queryString + " (" + innerException + ")", ex);
                    return new HzzoWsResult("-111", ex.Message + " (" + innerException + ")");
                }
                else
                {
                    _logger.LogException(queryString, ex);
                    return new HzzoWsResult("-111", ex.Message);
                }
            }
        }

        /// <summary>
        /// Cancels a charge identified by autKod. It takes the same card, date, amount and type
        /// arguments as the authorization.
        /// </summary>
        public IHzzoWsResult StornoOthers(string osiguravateljSifra, string pacijentOib, string brojKartice, DateTime datTrosak, decimal transIznos, short transTip, string autKod)
        {
            var queryString = "HzzoWsClientForOthers.StornoOthers()";

            string logMessage;
            try
            {
                using (var client = GetInfoOthersClient())
                {
                    _logger.LogInfo(queryString);
                    var rezultat = client.StornoOthers(osiguravateljSifra, pacijentOib, brojKartice, datTrosak, transIznos, transTip, autKod);
                    var rezultatJson = JsonConvert.SerializeObject(rezultat);
                    _logger.LogDebug(queryString + " gotov", () => rezultatJson);
                    return new HzzoWsResult(rezultatJson);
                }
            }
            catch (System.Web.Services.Protocols.SoapException soapEx)
            {
                if (!string.IsNullOrWhiteSpace(soapEx.Detail.InnerText))
                {
                    logMessage = soapEx.Message;
                    if (logMessage.Contains("??"))
                    {
                        logMessage = logMessage.Replace("??", "dj");
                    }

                    _logger.LogInfo(queryString + " " + logMessage);
                    return new HzzoWsResult("-103", soapEx.Detail.InnerText + "\n" + logMessage);
                }
                else
                {
                    _logger.LogInfo(queryString + " " + soapEx.Message);
                    return new HzzoWsResult("-102", soapEx.Message);
                }
            }
            catch (WebException wEx)
            {
                _logger.LogException(queryString, wEx);
                return new HzzoWsResult("-101", wEx.Message);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    var innerException = ex.InnerException.Message;
                    _logger.LogException(queryString + " (" + innerException + ")", ex);
                    return new HzzoWsResult("-111", ex.Message + " (" + innerException + ")");
                }
                else
                {
                    _logger.LogException(queryString, ex);
                    return new HzzoWsResult("-111", ex.Message);
                }
            }
        }

        public IHzzoWsResult DohvatiOthersNaDan(string osiguravateljSifra, string pacijentOib, DateTime dan)
        {
            // The date is formatted with the current culture's default DateTime format, so the log
            // text changes with the machine's locale.
            var queryString = $"{nameof(HzzoWsClientForOthers)}.{nameof(DohvatiOthersNaDan)}('{osiguravateljSifra}', '{pacijentOib}', {dan})";

            string logMessage;
            try
            {
                using (var client = GetInfoOthersClient())
                {
                    _logger.LogInfo(queryString);
                    var rezultat = client.DohvatiOthersNaDan(osiguravateljSifra, pacijentOib, dan);
                    var rezultatJson = JsonConvert.SerializeObject(rezultat);
                    _logger.LogDebug(queryString + " gotov", () => rezultatJson);
                    return new HzzoWsResult(rezultatJson);
                }
            }
            catch (System.Web.Services.Protocols.SoapException soapEx)
            {
                if (!string.IsNullOrWhiteSpace(soapEx.Detail.InnerText))
                {
                    logMessage = soapEx.Message;
                    if (logMessage.Contains("??"))
                    {
                        logMessage = logMessage.Replace("??", "dj");
                    }

                    _logger.LogInfo(queryString + " " + logMessage);
                    return new HzzoWsResult("-103", soapEx.Detail.InnerText + "\n" + logMessage);
                }
                else
                {
                    _logger.LogInfo(queryString + " " + soapEx.Message);
                    return new HzzoWsResult("-102", soapEx.Message);
                }
            }
            catch (WebException wEx)
            {
                _logger.LogException(queryString, wEx);
                return new HzzoWsResult("-101", wEx.Message);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    var innerException = ex.InnerException.Message;
                    _logger.LogException(queryString + " (" + innerException + ")", ex);
                    return new HzzoWsResult("-111", ex.Message + " (" + innerException + ")");
                }
                else
                {
                    _logger.LogException(queryString, ex);
                    return new HzzoWsResult("-111", ex.Message);
                }
            }
        }

        #endregion
    }
}

#endregion

#pragma warning restore 1591
