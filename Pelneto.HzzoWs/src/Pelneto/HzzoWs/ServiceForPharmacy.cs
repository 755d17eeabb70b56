/*
 * Turns a pharmacy request, given as a type string and positional string elements, into a call on
 * either the pharmacy client or the Others client, and returns its result. The pharmacy client
 * only answers the two getOsigInfo lookups; there is no name-surname-birthday lookup here. The
 * four Others operations parse their date, amount and count arguments first and call the Others
 * client only when all of them succeed. On a parse failure or an unknown type, an error result is
 * built locally. Every returned result carries the request type and elements.
 */
using Pelneto.Extensions;
using Pelneto.Log;
using System;
using System.Globalization;

namespace Pelneto.HzzoWs
{
    public class ServiceForPharmacy : IHzzoServiceWrapper
    {
        /// <summary>
        /// The fields are fixed after construction and hold the only state this class has.
        /// </summary>
        private readonly ILogger _logger;
        private readonly IHzzoWsClientForPharmacy _hzzoClient;
        private readonly CytaviaHzzoWs.HzzoWsForOthers.IHzzoWsClientForOthers _hzzoClientForOthers;

        public ServiceForPharmacy()
        {
            // Without arguments, the logger comes from CommonResources and both clients are
            // created here with a null constructor argument.
            _logger = CommonResources.Logger;
            _hzzoClient = new HzzoWsClientForPharmacy(null);
            _hzzoClientForOthers = new CytaviaHzzoWs.HzzoWsForOthers.HzzoWsClientForOthers(null);
        }

        /// <summary>
        /// Nothing passed in is validated; a null client or logger only matters once it is used.
        /// </summary>
        public ServiceForPharmacy(IHzzoWsClientForPharmacy hzzoClient, CytaviaHzzoWs.HzzoWsForOthers.IHzzoWsClientForOthers hzzoClientForOthers, ILogger logger)
        {
            _hzzoClient = hzzoClient;
            _hzzoClientForOthers = hzzoClientForOthers;
            _logger = logger;
        }

        /// <summary>
        /// Each message type expects its arguments at fixed indexes. Missing required indexes throw
        /// from the array access; only index 6 of AutorizacijaOthers has a length check.
        /// </summary>
        public IHzzoWsResult GetAnswer(string messageType, string[] messageElements)
        {
            Preconditions.CheckNotNull(messageElements, nameof(messageElements));
            _logger.LogDebug("ServiceForPharmacy Request: " + messageType);
            IHzzoWsResult answer;

            // Only exact, case-sensitive names match; getOsigInfoByNameSurnameBirthday, for
            // instance, falls to default here.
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
                    // DateTime.MinValue is the failure marker of IsoStringToDateTime, so it
                    // becomes ERR_DATETIME_FORMAT.
                    var odDatuma = Util.DateTimeHelper.IsoStringToDateTime(messageElements[2], true);
                    if (odDatuma == DateTime.MinValue)
                    {
                        answer = new HzzoWsResult("ERR_DATETIME_FORMAT", "Cannot parse DateTime: " + messageElements[2]);
                        break;
                    }
                    answer = _hzzoClientForOthers.DohvatiOthersNaDan(messageElements[0], messageElements[1], odDatuma);
                    break;
                case "AutorizacijaOthers":
                    // The date is checked first, then the amount, then the count; the first
                    // failure ends the case.
                    var datumOthers = Util.DateTimeHelper.IsoStringToDateTime(messageElements[3], true);
                    if (datumOthers == DateTime.MinValue)
                    {
                        answer = new HzzoWsResult("ERR_DATETIME_FORMAT", "Cannot parse DateTime: " + messageElements[3]);
                        break;
                    }
                    // InvariantCulture keeps "12.50" equal to 12.50 on any locale, and a comma is
                    // treated as grouping.
                    if (!decimal.TryParse(messageElements[4], NumberStyles.Number, CultureInfo.InvariantCulture, out var ukupno))
                    {
                        answer = new HzzoWsResult("ERR_DECIMAL_FORMAT", "Cannot parse decimal: " + messageElements[4]);
                        break;
                    }
                    // The count must fit a short under the current culture; "3" passes and "40000"
                    // fails.
                    if (!short.TryParse(messageElements[5], out var brojOthersStavki))
                    {
                        answer = new HzzoWsResult("ERR_SHORT_FORMAT", "Cannot parse short: " + messageElements[5]);
                        break;
                    }

                    // If only six elements arrive, the optional seventh is sent as an empty
                    // string.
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
                    // The same checks as authorisation apply; here the parsed count is passed as
                    // brojPrijedlogaStavaki.
                    if (!short.TryParse(messageElements[5], out var brojPrijedlogaStavaki))
                    {
                        answer = new HzzoWsResult("ERR_SHORT_FORMAT", "Cannot parse short: " + messageElements[5]);
                        break;
                    }
                    // Element 6 is required for cancellation, since it is indexed without a length
                    // check.
                    answer = _hzzoClientForOthers.StornoOthers(messageElements[0], messageElements[1], messageElements[2], datumOthersStornoZahtjeva, ukupnoStorno, brojPrijedlogaStavaki, messageElements[6]);
                    break;
                default:
                    // "-1" is the code for any message type not listed above.
                    answer = new HzzoWsResult("-1", "Unknown request: " + messageType);
                    break;
            }

            // This tagging applies to client answers and local error results alike, and reuses the
            // caller's array.
            answer.MessageType = messageType;
            answer.MessageElements = messageElements;
            return answer;
        }
    }
}
