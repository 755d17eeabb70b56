/*
 * Wraps the osiginfo proxy call osigInfoForSKZZ behind two lookups, one by mbo and one by FLID/ID
 * pair, with the same flow as the doctor and pharmacy clients. Each method builds and disposes its
 * own proxy, serializes the service response to JSON and returns it in an HzzoWsResult. Exceptions
 * are caught and returned as codes: "-103" for SOAP faults carrying detail text, "-102" for other
 * SOAP faults, "-101" for WebException and "-111" for anything else, each with the exception
 * message.
 */
using System;
using System.Net;
using System.Web.Services.Protocols;
using Pelneto.Core;
using Pelneto.Log;
using Newtonsoft.Json;

namespace Pelneto.HzzoWs
{
    public class HzzoWsClientForSKZZ : IHzzoWsClientForSKZZ
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Leaving out the logger, or passing null, makes this client write to
        /// CommonResources.Logger.
        /// </summary>
        public HzzoWsClientForSKZZ(ILogger logger = null)
        {
            _logger = logger ?? CommonResources.Logger;
        }

        /// <summary>
        /// The mbo goes to osigInfoForSKZZ without checks, and the location string puts it into
        /// every log entry for this call.
        /// </summary>
        public IHzzoWsResult GetInfoByMbo(string mbo)
        {
            string location = "HzzoWsClientForSKZZ.GetInfoByMbo('" + mbo + "')";
            try
            {
                using (osiginfo ws = HzzoWsClientBase.BuildOsigInfo())
                {
                    _logger.LogInfo(location, null);
                    //Poziv web servisa
                    var response = ws.osigInfoForSKZZ(mbo);
                    // Rezultat servisa je lista objekata pa ju treba serijalizirati u rezultirajući json string
                    string result = JsonConvert.SerializeObject(response);
                    // The JSON is handed to the logger through a lambda; a null response is
                    // serialized as the string "null" and returned as a success.
                    _logger.LogDebug(location + " gotov", () => result);
                    return new HzzoWsResult(result);    
                }
            }
            catch (SoapException soapex)
            {
                // A SOAP fault with an empty or whitespace-only detail skips this branch and ends
                // up as "-102" with only the fault message.
                if (soapex.Detail != null && !string.IsNullOrWhiteSpace(soapex.Detail.InnerText))
                {
                    string message = soapex.Message;
                    // Each "??" in the fault message is turned into "dj" before the message is
                    // logged and returned.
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
        /// Looks up by FLID/ID pair; both values go unchanged into the SKZZ-specific request type.
        /// </summary>
        public IHzzoWsResult GetInfoByFlidId(string flid, string id)
        {
            string location = "HzzoWsClientForSKZZ.GetInfoByFlidId('" + flid + "','" + id + "')";
            try
            {
                osigInfoForSKZZBrojOsiguraneOsobe bojOsiguraneOsobe = new osigInfoForSKZZBrojOsiguraneOsobe
                {
                    FLID = flid,
                    ID = id
                };
                using (osiginfo ws = HzzoWsClientBase.BuildOsigInfo())
                {
                    _logger.LogInfo(location, null);
                    // Poziv web servisa
                    var response = ws.osigInfoForSKZZ(bojOsiguraneOsobe);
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
                // Reached only by exceptions that are neither SoapException nor WebException; they
                // are logged with LogException and returned as "-111".
                _logger.LogException(location, ex, null);
                return new HzzoWsResult("-111", ex.Message);
            }
        }
    }
}
