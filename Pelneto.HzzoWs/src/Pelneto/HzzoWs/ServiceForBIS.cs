/*
 * Routes a request, given as a message-type string plus an array of positional string arguments,
 * to one of two web service clients and returns that client's result. The getOsigInfo lookups go
 * to the BIS client. The four Others operations go to the Others client, after their date, decimal
 * and short arguments are parsed from text. A parse failure or an unknown type yields a locally
 * built HzzoWsResult with an error code, and no client is called. Whichever way the result is
 * produced, GetAnswer stamps it with the request's type and elements before returning it.
 */
using System;
using System.Globalization;
using Pelneto.Extensions;
using Pelneto.Log;

namespace Pelneto.HzzoWs
{
    public class ServiceForBIS : IHzzoServiceWrapper
    {
        /// <summary>
        /// The logger and both clients are assigned once in a constructor and only read afterwards;
        /// the class keeps no other state between calls.
        /// </summary>
        private readonly ILogger _logger;
        private readonly IHzzoWsClientForBIS _hzzoClient;
        private readonly CytaviaHzzoWs.HzzoWsForOthers.IHzzoWsClientForOthers _hzzoClientForOthers;

        public ServiceForBIS()
        {
            // The parameterless constructor takes the shared logger from CommonResources and
            // builds both clients itself, passing null to each client constructor.
            _logger = CommonResources.Logger;
            _hzzoClient = new HzzoWsClientForBIS(null);
            _hzzoClientForOthers = new CytaviaHzzoWs.HzzoWsForOthers.HzzoWsClientForOthers(null);
        }

        /// <summary>
        /// Uses the given clients and logger as they are; none is checked for null here, so a
        /// missing client only shows when a request is routed to it.
        /// </summary>
        public ServiceForBIS(IHzzoWsClientForBIS hzzoClient, CytaviaHzzoWs.HzzoWsForOthers.IHzzoWsClientForOthers hzzoClientForOthers, ILogger logger)
        {
            _hzzoClient = hzzoClient;
            _hzzoClientForOthers = hzzoClientForOthers;
            _logger = logger;
        }

        /// <summary>
        /// Each message type reads fixed positions in messageElements. Apart from index 6 of
        /// AutorizacijaOthers, every position read is required, and an array that is too short
        /// makes the indexer throw instead of producing an error result.
        /// </summary>
        public IHzzoWsResult GetAnswer(string messageType, string[] messageElements)
        {
            // Only the array itself is checked; its individual elements are not.
            Preconditions.CheckNotNull(messageElements, nameof(messageElements));
            _logger.LogDebug("ServiceForBIS Request: " + messageType);
            IHzzoWsResult answer;

            // Matching is exact and case-sensitive; a null messageType matches no case and ends in
            // default.
            switch (messageType)
            {
                case "getOsigInfoByMbo":
                    answer = _hzzoClient.GetInfoByMbo(messageElements[0]);
                    break;
                case "getOsigInfoByFlidId":
                    answer = _hzzoClient.GetInfoByFlidId(messageElements[0], messageElements[1]);
                    break;
                case "getOsigInfoByNameSurnameBirthday":
                    answer = _hzzoClient.GetInfoByNameSurnameBirthday(messageElements[0], messageElements[1], messageElements[2]);
                    break;
                case "DohvatiOthers":
                    answer = _hzzoClientForOthers.DohvatiOthers(messageElements[0], messageElements[1]);
                    break;
                case "DohvatiOthersNaDan":
                    // IsoStringToDateTime reports failure as DateTime.MinValue, so that value is
                    // treated as unparseable and never sent to the client.
                    var odDatuma = Util.DateTimeHelper.IsoStringToDateTime(messageElements[2], true);
                    if (odDatuma == DateTime.MinValue)
                    {
                        // The break skips the client call but still reaches the stamping after the
                        // switch.
                        answer = new HzzoWsResult("ERR_DATETIME_FORMAT", "Cannot parse DateTime: " + messageElements[2]);
                        break;
                    }
                    answer = _hzzoClientForOthers.DohvatiOthersNaDan(messageElements[0], messageElements[1], odDatuma);
                    break;
                case "AutorizacijaOthers":
                    // The arguments are checked in the order date, amount, count. The first one
                    // that fails decides the error code, and the later ones are not parsed.
                    var datumOthers = Util.DateTimeHelper.IsoStringToDateTime(messageElements[3], true);
                    if (datumOthers == DateTime.MinValue)
                    {
                        answer = new HzzoWsResult("ERR_DATETIME_FORMAT", "Cannot parse DateTime: " + messageElements[3]);
                        break;
                    }
                    // Invariant culture with NumberStyles.Number means "12.50" parses as 12.50
                    // whatever the machine's regional settings are, and a comma is read as a group
                    // separator, not a decimal mark.
                    if (!decimal.TryParse(messageElements[4], NumberStyles.Number, CultureInfo.InvariantCulture, out var ukupno))
                    {
                        answer = new HzzoWsResult("ERR_DECIMAL_FORMAT", "Cannot parse decimal: " + messageElements[4]);
                        break;
                    }
                    // The count uses the current culture and must fit a short. For example, "3"
                    // passes, while "40000" exceeds 32767 and yields ERR_SHORT_FORMAT.
                    if (!short.TryParse(messageElements[5], out var brojOthersStavki))
                    {
                        answer = new HzzoWsResult("ERR_SHORT_FORMAT", "Cannot parse short: " + messageElements[5]);
                        break;
                    }

                    // The seventh element is optional here; with only six elements, the client
                    // receives an empty string.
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
                    // Index 6 is read without a length check, so StornoOthers needs at least seven
                    // elements.
                    answer = _hzzoClientForOthers.StornoOthers(messageElements[0], messageElements[1], messageElements[2], datumOthersStornoZahtjeva, ukupnoStorno, brojZdravstvenihUslugaStorno, messageElements[6]);
                    break;
                default:
                    // Code "-1" marks a message type this service has no branch for.
                    answer = new HzzoWsResult("-1", "Unknown request: " + messageType);
                    break;
            }

            // This runs for every branch, including the local error results, so a caller can match
            // any answer to its request; the same array reference is stored.
            answer.MessageType = messageType;
            answer.MessageElements = messageElements;
            return answer;
        }
    }
}
