/*
 * Wraps the osiginfo service proxy calls osigInfoForDoctor, orthopedicAidCheck and infoGlavarina
 * behind methods that return an HzzoWsResult instead of throwing. Each method builds a fresh proxy
 * with HzzoWsClientBase.BuildOsigInfo, makes one call, serializes whatever comes back to a JSON
 * string with Json.NET and wraps that string in a success result. Exceptions from the call become
 * coded results: SOAP faults with detail text give "-103", other SOAP faults "-102", WebException
 * "-101" and anything else "-111". Only the injected logger is shared between calls, so the
 * methods can be called in any order.
 */
using System;
using System.Net;
using System.Web.Services.Protocols;
using Pelneto.Core;
using Pelneto.Log;
using Pelneto.Util;
using Newtonsoft.Json;

namespace Pelneto.HzzoWs
{
    public class HzzoWsClientForDoctor : IHzzoWsClientForDoctor
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, as long as CommonResources.Logger
        /// is not null when no logger is passed in.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Passing no logger, or null, makes the client use CommonResources.Logger, so every client
        /// built without arguments writes to the same logger.
        /// </summary>
        public HzzoWsClientForDoctor(ILogger logger = null)
        {
            _logger = logger ?? CommonResources.Logger;
        }

        /// <summary>
        /// Looks up an insured person by mbo through osigInfoForDoctor. The mbo is passed through
        /// unchanged, with no check for null or empty.
        /// </summary>
        public IHzzoWsResult GetInfoByMbo(string mbo)
        {
            // The mbo is embedded in every log line this method writes, so each success or failure
            // entry shows which value was queried.
            string location = "HzzoWsClientForDoctor.GetInfoByMbo('" + mbo + "')";
            try
            {
                // The proxy is disposed when the using block ends, including after the return
                // below and when the call throws, so each call gets its own short-lived proxy.
                using (osiginfo ws = HzzoWsClientBase.BuildOsigInfo())
                {
                    _logger.LogInfo(location, null);
                    // Poziv web servisa
                    var response = ws.osigInfoForDoctor(mbo);
                    // Rezultat servisa je lista objekata pa ju treba serijalizirati u rezultirajući json string
                    string result = JsonConvert.SerializeObject(response);
                    // The serialized JSON goes to the logger through a lambda instead of being
                    // joined into the message text; if the service returns null, Json.NET yields
                    // the string "null", and that is what is logged and returned.
                    _logger.LogDebug(location + " gotov", () => result);
                    return new HzzoWsResult(result);
                }
            }
            catch (SoapException soapex)
            {
                // A fault counts as detailed only when Detail exists and its InnerText holds more
                // than whitespace; otherwise it falls through to the "-102" result below.
                if (soapex.Detail != null && !string.IsNullOrWhiteSpace(soapex.Detail.InnerText))
                {
                    string message = soapex.Message;
                    // Every occurrence of "??" in the fault message is replaced with "dj" before
                    // the message is logged and returned; the detail text itself is left
                    // unchanged.
                    if (message.Contains("??"))
                        message = message.Replace("??", "dj");
                    _logger.LogInfo(location + " " + message, null);
                    // The returned message is the detail text, a newline, then the fault message;
                    // for example, detail "X" and message "Y" give "X\nY".
                    return new HzzoWsResult("-103", soapex.Detail.InnerText + "\n" + message);
                }
                
                _logger.LogInfo(location + " " + soapex.Message, null);
                // SOAP faults are logged at info level, while the network and general failures
                // below are logged with LogException.
                return new HzzoWsResult("-102", soapex.Message);
            }
            catch (WebException webex)
            {
                // The SoapException and WebException catches must stay ahead of the general
                // Exception catch, because C# rejects a more specific catch placed after a general
                // one.
                _logger.LogException(location, webex, null);
                return new HzzoWsResult("-101", webex.Message);
            }
            catch (Exception ex)
            {
                // Anything not caught above, including errors thrown while building the proxy or
                // serializing the response, ends up here as "-111".
                _logger.LogException(location, ex, null);
                return new HzzoWsResult("-111", ex.Message);
            }
        }

        /// <summary>
        /// Looks up an insured person by the FLID/ID pair instead of the mbo. Both values go into
        /// the request object unchanged, with no check for null or empty.
        /// </summary>
        public IHzzoWsResult GetInfoByFlidId(string flid, string id)
        {
            string location = "HzzoWsClientForDoctor.GetInfoByFlidId('" + flid + "','" + id + "')";
            try
            {
                // The request object is built inside the try, so any failure while building it is
                // also caught and turned into a coded result.
                osigInfoForDoctorBrojOsiguraneOsobe bojOsiguraneOsobe = new osigInfoForDoctorBrojOsiguraneOsobe
                {
                    FLID = flid,
                    ID = id
                };
                using (osiginfo ws = HzzoWsClientBase.BuildOsigInfo())
                {
                    _logger.LogInfo(location, null);
                    // Poziv web servisa
                    var response = ws.osigInfoForDoctor(bojOsiguraneOsobe);
                    // Rezultat servisa je lista objekata pa ju treba serijalizirati u rezultirajući json string
                    string result = JsonConvert.SerializeObject(response);
                    _logger.LogDebug(location + " gotov", () => result);
                    return new HzzoWsResult(result);
                }
            }
            catch (SoapException soapex)
            {
                if (soapex.Detail != null && !string.IsNullOrWhiteSpace(soapex.Detail.InnerText))
                {
                    string message = soapex.Message;
                    if (message.Contains("??"))
                        message = message.Replace("??", "dj");
                    _logger.LogInfo(location + " " + message, null);
                    return new HzzoWsResult("-103", soapex.Detail.InnerText + "\n" + message);
                }
                _logger.LogInfo(location + " " + soapex.Message, null);
                return new HzzoWsResult("-102", soapex.Message);
            }
            catch (WebException webex)
            {
                _logger.LogException(location, webex, null);
                return new HzzoWsResult("-101", webex.Message);
            }
            catch (Exception ex)
            {
                _logger.LogException(location, ex, null);
                return new HzzoWsResult("-111", ex.Message);
            }
        }

        /// <summary>
        /// Looks up a patient by first name, surname and birth date. The location string leaves out
        /// the arguments, so log entries from this method do not show who was searched for.
        /// </summary>
        public IHzzoWsResult GetInfoByNameSurnameBirthday(string ime, string prezime, string datumRodjenja)
        {
            string location = "HzzoWsClientForDoctor.GetInfoByNameSurnameBirthday()";
            try
            {
                // The birth date string is converted by DateTimeHelper.IsoStringToDateTime inside
                // the try; if that conversion throws, the caller gets "-111" with the exception
                // message instead of an exception.
                osigInfoForDoctorOpceInformacijeOPacijentu pacijent = new osigInfoForDoctorOpceInformacijeOPacijentu
                {
                    Ime = ime,
                    Prezime = prezime,
                    DatumRodjenja = DateTimeHelper.IsoStringToDateTime(datumRodjenja, true)
                };
                using (osiginfo ws = HzzoWsClientBase.BuildOsigInfo())
                {
                    _logger.LogInfo(location, null);
                    // Poziv web servisa
                    var response = ws.osigInfoForDoctor(pacijent);
                    // Rezultat servisa je lista objekata pa ju treba serijalizirati u rezultirajući json string
                    string result = JsonConvert.SerializeObject(response);
                    _logger.LogDebug(location + " gotov", () => result);
                    return new HzzoWsResult(result);
                }
            }
            catch (SoapException soapex)
            {
                if (soapex.Detail != null && !string.IsNullOrWhiteSpace(soapex.Detail.InnerText))
                {
                    string message = soapex.Message;
                    if (message.Contains("??"))
                        message = message.Replace("??", "dj");
                    _logger.LogInfo(location + " " + message, null);
                    return new HzzoWsResult("-103", soapex.Detail.InnerText + "\n" + message);
                }
                _logger.LogInfo(location + " " + soapex.Message, null);
                return new HzzoWsResult("-102", soapex.Message);
            }
            catch (WebException webex)
            {
                _logger.LogException(location, webex, null);
                return new HzzoWsResult("-101", webex.Message);
            }
            catch (Exception ex)
            {
                _logger.LogException(location, ex, null);
                return new HzzoWsResult("-111", ex.Message);
            }
        }

        /// <summary>
        /// Checks an orthopedic aid code against an mbo through orthopedicAidCheck. Error handling
        /// is the same as in the other methods, and the response is serialized to JSON in the same
        /// way.
        /// </summary>
        public IHzzoWsResult OrthopedicAidCheck(string mbo, string sifraPomagala)
        {
            string location = "HzzoWsClientForDoctor.OrthopedicAidCheck()";
            try
            {
                using (osiginfo ws = HzzoWsClientBase.BuildOsigInfo())
                {
                    _logger.LogInfo(location, null);
                    // Poziv web servisa
                    var response = ws.orthopedicAidCheck(mbo, sifraPomagala);
                    // Rezultat servisa je lista objekata pa ju treba serijalizirati u rezultirajući json string
                    string result = JsonConvert.SerializeObject(response);
                    _logger.LogDebug(location + " gotov", () => result);
                    return new HzzoWsResult(result);
                }
            }
            catch (SoapException soapex)
            {
                if (soapex.Detail != null && !string.IsNullOrWhiteSpace(soapex.Detail.InnerText))
                {
                    string message = soapex.Message;
                    if (message.Contains("??"))
                        message = message.Replace("??", "dj");
                    _logger.LogInfo(location + " " + message, null);
                    return new HzzoWsResult("-103", soapex.Detail.InnerText + "\n" + message);
                }
                return new HzzoWsResult("-102", soapex.Message);
            }
            catch (WebException webex)
            {
                _logger.LogException(location, webex, null);
                return new HzzoWsResult("-101", webex.Message);
            }
            catch (Exception ex)
            {
                _logger.LogException(location, ex, null);
                return new HzzoWsResult("-111", ex.Message);
            }
        }

        /// <summary>
        /// Calls infoGlavarina for an mbo; datum is optional and decides which date is sent to the
        /// service and how the third argument is set.
        /// </summary>
        public IHzzoWsResult InfoGlavarina(string mbo, string datum = null)
        {
            string location = "HzzoWsClientForDoctor.InfoGlavarina('" + mbo + "','" + datum + "')";
            try
            {
                // Poziv web servisa
                using (osiginfo ws = HzzoWsClientBase.BuildOsigInfo())
                {
                    // Declared before the branch so that both service calls assign to the one
                    // variable that is serialized below.
                    infoGlavarinaResponseGlavarina[] response = null;
                    _logger.LogInfo(location, null);
                    // A null, empty or whitespace datum counts as not given; for example, "  "
                    // takes the first branch, just as null does.
                    if (string.IsNullOrWhiteSpace(datum))
                    {
                        // With no date given, the current UTC time is sent and the third argument
                        // is false.
                        response = ws.infoGlavarina(mbo, DateTime.UtcNow, false);
                    }
                    else
                    {
                        // A supplied datum is parsed inside the try; if parsing throws, the caller
                        // gets "-111" and the service is never called.
                        var datumDateTime = DateTimeHelper.IsoStringToDateTime(datum, true);
                        // With a parsed date, the third argument is true, so it matches whether
                        // the caller supplied datum.
                        response = ws.infoGlavarina(mbo, datumDateTime, true);
                    }
                    // Rezultat servisa je lista objekata pa ju treba serijalizirati u rezultirajući json string
                    string result = JsonConvert.SerializeObject(response);
                    _logger.LogDebug(location + " gotov", () => result);
                    return new HzzoWsResult(result);
                }
            }
            catch (SoapException soapex)
            {
                if (soapex.Detail != null && !string.IsNullOrWhiteSpace(soapex.Detail.InnerText))
                {
                    string message = soapex.Message;
                    if (message.Contains("??"))
                        message = message.Replace("??", "dj");
                    _logger.LogInfo(location + " " + message, null);
                    return new HzzoWsResult("-103", soapex.Detail.InnerText + "\n" + message);
                }
                return new HzzoWsResult("-102", soapex.Message);
            }
            catch (WebException webex)
            {
                _logger.LogException(location, webex, null);
                return new HzzoWsResult("-101", webex.Message);
            }
            catch (Exception ex)
            {
                _logger.LogException(location, ex, null);
                return new HzzoWsResult("-111", ex.Message);
            }
        }
    }
}
