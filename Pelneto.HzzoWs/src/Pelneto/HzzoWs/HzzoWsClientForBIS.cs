/*
 * Looks up insured-person data through the osiginfo service in three ways: by the mbo string, by a
 * FLID/ID pair, or by name, surname and birth date. Each of these goes to a different
 * osigInfoForBIS overload. Every method gets a fresh client from HzzoWsClientBase.BuildOsigInfo
 * and logs the query before the request. On success it returns the service result serialized to
 * JSON in HzzoWsResult.Result. Caught failures are returned as error codes instead: -103 for a
 * SOAP fault with detail text, -102 for one without it, -101 for a WebException and -111 for
 * anything else.
 */
#pragma warning disable 1591

namespace Pelneto.HzzoWs
{
    using Pelneto.Log;
    using Pelneto.Util;
    using Newtonsoft.Json;
    using System;
    using System.Net;
    using System.Web.Services.Protocols;

    public class HzzoWsClientForBIS : IHzzoWsClientForBIS
    {
        private readonly ILogger _logger;

        public HzzoWsClientForBIS(ILogger logger = null)
        {
            _logger = logger ?? CommonResources.Logger;
        }

        public IHzzoWsResult GetInfoByMbo(string mbo)
        {
            // The mbo is written into every log line for this call, in both the info and the
            // exception entries.
            var queryString = $"{nameof(HzzoWsClientForBIS)}.{nameof(GetInfoByMbo)}('{mbo}')";

            string logMessage;
            try
            {
                // The using block disposes the client both on return and when an exception leaves
                // the block for the catches below.
                using (var client = HzzoWsClientBase.BuildOsigInfo())
                {
                    // This entry is written before the request, so a call that hangs or times out
                    // shows up in the log without a matching "gotov" entry.
                    _logger.LogInfo(queryString);
                    var rezultat = client.osigInfoForBIS(mbo);
                    var rezultatJson = JsonConvert.SerializeObject(rezultat);
                    _logger.LogDebug(queryString + " gotov", () => rezultatJson);
                    return new HzzoWsResult(rezultatJson);
                }
            }
            catch (SoapException soapEx)
            {
                // The null-conditional sends a fault with no Detail element to the -102 branch, so
                // soapEx.Detail.InnerText below is read only when Detail exists.
                if (!string.IsNullOrWhiteSpace(soapEx.Detail?.InnerText))
                {
                    logMessage = soapEx.Message;
                    // Each "??" in the fault message becomes "dj", so "a??b" turns into "adjb";
                    // the changed text goes into both the log and the returned message.
                    if (logMessage.Contains("??"))
                    {
                        logMessage = logMessage.Replace("??", "dj");
                    }

                    _logger.LogInfo(queryString + " " + logMessage);
                    // The returned message puts the detail text first, then a newline, then the
                    // fault message.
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
                // Only ex.Message is returned here; no inner exception message is added to the log
                // text or to the result.
                _logger.LogException(queryString, ex);
                return new HzzoWsResult("-111", ex.Message);
            }
        }

        public IHzzoWsResult GetInfoByFlidId(string flid, string id)
        {
            // Both identifiers are written into the log text, quoted and separated by a comma.
            var queryString = $"{nameof(HzzoWsClientForBIS)}.{nameof(GetInfoByFlidId)}('{flid}','{id}')";

            string logMessage;
            try
            {
                // Passing this object instead of a plain string picks the FLID/ID overload of
                // osigInfoForBIS.
                var brojOsiguraneOsobe = new osigInfoForBISBrojOsiguraneOsobe
                {
                    FLID = flid,
                    ID = id
                };

                using (var client = HzzoWsClientBase.BuildOsigInfo())
                {
                    _logger.LogInfo(queryString);
                    var rezultat = client.osigInfoForBIS(brojOsiguraneOsobe);
                    var rezultatJson = JsonConvert.SerializeObject(rezultat);
                    _logger.LogDebug(queryString + " gotov", () => rezultatJson);
                    return new HzzoWsResult(rezultatJson);
                }
            }
            catch (SoapException soapEx)
            {
                if (!string.IsNullOrWhiteSpace(soapEx.Detail?.InnerText))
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
                _logger.LogException(queryString, ex);
                return new HzzoWsResult("-111", ex.Message);
            }
        }

        public IHzzoWsResult GetInfoByNameSurnameBirthday(string ime, string prezime, string datumRodjenja)
        {
            // Only the method name is logged, so the name, surname and birth date stay out of the
            // log.
            var queryString = $"{nameof(HzzoWsClientForBIS)}.{nameof(GetInfoByNameSurnameBirthday)}()";

            string logMessage;
            try
            {
                var opceInformacijeOPacijentu = new osigInfoForBISOpceInformacijeOPacijentu
                {
                    Ime = ime,
                    Prezime = prezime,
                    DatumRodjenja = DateTimeHelper.IsoStringToDateTime(datumRodjenja, true)
                };

                using (var client = HzzoWsClientBase.BuildOsigInfo())
                {
                    _logger.LogInfo(queryString);
                    var rezultat = client.osigInfoForBIS(opceInformacijeOPacijentu);
                    var rezultatJson = JsonConvert.SerializeObject(rezultat);
                    _logger.LogDebug(queryString + " gotov", () => rezultatJson);
                    return new HzzoWsResult(rezultatJson);
                }
            }
            catch (SoapException soapEx)
            {
                if (!string.IsNullOrWhiteSpace(soapEx.Detail?.InnerText))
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
                _logger.LogException(queryString, ex);
                return new HzzoWsResult("-111", ex.Message);
            }
        }
    }
}

#pragma warning restore 1591
