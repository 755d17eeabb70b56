/*
 * Handles SKZZ requests by mapping a message type and positional string arguments onto either the
 * SKZZ client or the Others client, and returns the result. Two getOsigInfo lookups are forwarded
 * to the SKZZ client as they are. The four Others operations go to the Others client once any
 * date, decimal amount and short count have parsed. If parsing fails or the type is unknown, an
 * error result is built here. Before returning, the result receives the request's type and
 * elements.
 */
using Pelneto.Extensions;
using Pelneto.Log;
using System;
using System.Globalization;

namespace Pelneto.HzzoWs
{
    public class ServiceForSKZZ : IHzzoServiceWrapper
    {
        /// <summary>
        /// These three references are the class's whole state; each constructor sets them once.
        /// </summary>
        private readonly ILogger _logger;
        private readonly IHzzoWsClientForSKZZ _hzzoClient;
        private readonly CytaviaHzzoWs.HzzoWsForOthers.IHzzoWsClientForOthers _hzzoClientForOthers;

        public ServiceForSKZZ()
        {
            // The parameterless path uses the logger from CommonResources and constructs both
            // clients, each given null.
            _logger = CommonResources.Logger;
            _hzzoClient = new HzzoWsClientForSKZZ(null);
            _hzzoClientForOthers = new CytaviaHzzoWs.HzzoWsForOthers.HzzoWsClientForOthers(null);
        }

        /// <summary>
        /// The arguments are kept without checks; a null one fails only where it is later used.
        /// </summary>
        public ServiceForSKZZ(IHzzoWsClientForSKZZ hzzoClient, CytaviaHzzoWs.HzzoWsForOthers.IHzzoWsClientForOthers hzzoClientForOthers, ILogger logger)
        {
            _hzzoClient = hzzoClient;
            _hzzoClientForOthers = hzzoClientForOthers;
            _logger = logger;
        }

        /// <summary>
        /// Argument positions are fixed per type, and any required index beyond the array's length
        /// throws. Only AutorizacijaOthers tolerates a missing index 6.
        /// </summary>
        public IHzzoWsResult GetAnswer(string messageType, string[] messageElements)
        {
            Preconditions.CheckNotNull(messageElements, nameof(messageElements));
            _logger.LogDebug("ServiceForSKZZ Request: " + messageType);
            IHzzoWsResult answer;

            // Dispatch is on the exact, case-sensitive name; unmatched or null types go to
            // default.
            switch (messageType)
            {
                case "getOsigInfoByMbo":
                    answer = _hzzoClient.GetInfoByMbo(messageElements[0]);
                    break;
                case "getOsigInfoByFlidId":
                    answer = _hzzoClient.GetInfoByFlidId(messageElements[0], messageElements[1]);
                    break;
                case "DohvatiOthers":
                    answer = _hzzoClientForOthers.DohvatiOthers(messageElements[0], messageElements[1]);
                    break;
                case "DohvatiOthersNaDan":
                    // A DateTime.MinValue result means the text did not parse, so the client is
                    // not called.
                    var odDatuma = Util.DateTimeHelper.IsoStringToDateTime(messageElements[2], true);
                    if (odDatuma == DateTime.MinValue)
                    {
                        answer = new HzzoWsResult("ERR_DATETIME_FORMAT", "Cannot parse DateTime: " + messageElements[2]);
                        break;
                    }
                    answer = _hzzoClientForOthers.DohvatiOthersNaDan(messageElements[0], messageElements[1], odDatuma);
                    break;
                case "AutorizacijaOthers":
                    // The order of checks is date, amount, count; the first failure sets the error
                    // code.
                    var datumOthers = Util.DateTimeHelper.IsoStringToDateTime(messageElements[3], true);
                    if (datumOthers == DateTime.MinValue)
                    {
                        answer = new HzzoWsResult("ERR_DATETIME_FORMAT", "Cannot parse DateTime: " + messageElements[3]);
                        break;
                    }
                    // Parsing with InvariantCulture makes "12.50" read as 12.50 regardless of the
                    // server locale.
                    if (!decimal.TryParse(messageElements[4], NumberStyles.Number, CultureInfo.InvariantCulture, out var ukupno))
                    {
                        answer = new HzzoWsResult("ERR_DECIMAL_FORMAT", "Cannot parse decimal: " + messageElements[4]);
                        break;
                    }
                    // The count must lie within the short range under the current culture, so
                    // "40000" returns ERR_SHORT_FORMAT.
                    if (!short.TryParse(messageElements[5], out var brojOthersStavki))
                    {
                        answer = new HzzoWsResult("ERR_SHORT_FORMAT", "Cannot parse short: " + messageElements[5]);
                        break;
                    }

                    // An empty string stands in when the optional seventh element is absent.
                    var oznakaSjeMjestaPruzanjaZdrZastite = string.Empty;
                    if (messageElements.Length > 6)
                    {
                        oznakaSjeMjestaPruzanjaZdrZastite = messageElements[6];
                    }

                    answer = _hzzoClientForOthers.AutorizacijaOthers(messageElements[0], messageElements[1], messageElements[2], datumOthers, ukupno, brojOthersStavki, oznakaSjeMjestaPruzanjaZdrZastite);
                    break;
                case "StornoOthers":
                    var datumOthersStornoZahtjeva = Util.DateTimeHelper.IsoStringToDateTime(messageElements[3], true);
                    if (datumOthersStornoZahtjeva == DateTime.MinValue)
                    {
                        answer = new HzzoWsResult("ERR_DATETIME_FORMAT", "Cannot parse DateTime: " + messageElements[3]);
                        break;
                    }
                    if (!decimal.TryParse(messageElements[4], NumberStyles.Number, CultureInfo.InvariantCulture, out var ukupnoStorno))
                    {
                        answer = new HzzoWsResult("ERR_DECIMAL_FORMAT", "Cannot parse decimal: " + messageElements[4]);
                        break;
                    }
                    if (!short.TryParse(messageElements[5], out var brojZdravstvenihUslugaStorno))
                    {
                        answer = new HzzoWsResult("ERR_SHORT_FORMAT", "Cannot parse short: " + messageElements[5]);
                        break;
                    }
                    // Cancellation reads element 6 unconditionally, so seven elements are needed.
                    answer = _hzzoClientForOthers.StornoOthers(messageElements[0], messageElements[1], messageElements[2], datumOthersStornoZahtjeva, ukupnoStorno, brojZdravstvenihUslugaStorno, messageElements[6]);
                    break;
                default:
                    // Unknown types get code "-1" and the type name in the message.
                    answer = new HzzoWsResult("-1", "Unknown request: " + messageType);
                    break;
            }

            // Error results built above are tagged here too, with a reference to the original
            // array.
            answer.MessageType = messageType;
            answer.MessageElements = messageElements;
            return answer;
        }
    }
}
