/*
 * Dispatches a doctor-side request, named by a message-type string with positional string
 * arguments, to either the doctor client or the Others client, and returns the resulting
 * IHzzoWsResult. The three getOsigInfo lookups plus the orthopedic-aid and Glavarina queries go
 * straight to the doctor client. The four Others operations go to the Others client, once any
 * date, amount and count arguments have parsed. Failed parses and unrecognised types produce an
 * error result built here instead of a client call. The chosen result is then tagged with the
 * request's type and elements.
 */
using Pelneto.Extensions;
using Pelneto.Log;
using System;
using System.Globalization;

namespace Pelneto.HzzoWs
{
    public class ServiceForDoctor : IHzzoServiceWrapper
    {
        /// <summary>
        /// All three fields are set only in a constructor, so one instance always talks to the same
        /// pair of clients.
        /// </summary>
        private readonly ILogger _logger;
        private readonly IHzzoWsClientForDoctor _hzzoClient;
        private readonly CytaviaHzzoWs.HzzoWsForOthers.IHzzoWsClientForOthers _hzzoClientForOthers;

        public ServiceForDoctor()
        {
            // The default constructor pulls the logger from CommonResources and creates both
            // clients, passing null to each client constructor.
            _logger = CommonResources.Logger;
            _hzzoClient = new HzzoWsClientForDoctor(null);
            _hzzoClientForOthers = new CytaviaHzzoWs.HzzoWsForOthers.HzzoWsClientForOthers(null);
        }

        /// <summary>
        /// Stores the supplied collaborators without checking them, so a null argument fails only
        /// when that collaborator is first used.
        /// </summary>
        public ServiceForDoctor(IHzzoWsClientForDoctor hzzoClient, CytaviaHzzoWs.HzzoWsForOthers.IHzzoWsClientForOthers hzzoClientForOthers, ILogger logger)
        {
            _hzzoClient = hzzoClient;
            _hzzoClientForOthers = hzzoClientForOthers;
            _logger = logger;
        }

        /// <summary>
        /// The meaning of each position in messageElements depends on messageType. Every index a
        /// branch reads must exist, except index 6 of AutorizacijaOthers; otherwise the indexer
        /// throws rather than an error result being returned.
        /// </summary>
        public IHzzoWsResult GetAnswer(string messageType, string[] messageElements)
        {
            Preconditions.CheckNotNull(messageElements, nameof(messageElements));
            _logger.LogDebug("ServiceForDoctor Request: " + messageType);
            IHzzoWsResult answer;

            // Comparison is ordinal and case-sensitive; a null type reaches default, giving the
            // message "Unknown request: " with nothing after it.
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
                // Of the four services, only this one routes checkOrthopedicAid and
                // getInfoGlavarina; both pass elements 0 and 1 unchanged.
                case "checkOrthopedicAid":
                    answer = _hzzoClient.OrthopedicAidCheck(messageElements[0], messageElements[1]);
                    break;
                case "getInfoGlavarina":
                    answer = _hzzoClient.InfoGlavarina(messageElements[0], messageElements[1]);
                    break;
                case "DohvatiOthers":
                    answer = _hzzoClientForOthers.DohvatiOthers(messageElements[0], messageElements[1]);
                    break;
                case "DohvatiOthersNaDan":
                    // A DateTime.MinValue return is how IsoStringToDateTime signals a failed
                    // parse, so it stops the call here.
                    var odDatuma = Util.DateTimeHelper.IsoStringToDateTime(messageElements[2], true);
                    if (odDatuma == DateTime.MinValue)
                    {
                        answer = new HzzoWsResult("ERR_DATETIME_FORMAT", "Cannot parse DateTime: " + messageElements[2]);
                        // Leaving the switch with the error result still lets the stamping below
                        // run.
                        break;
                    }
                    answer = _hzzoClientForOthers.DohvatiOthersNaDan(messageElements[0], messageElements[1], odDatuma);
                    break;
                case "AutorizacijaOthers":
                    // The date, amount and count are validated in that order; only the first
                    // failure is reported.
                    var datumOthers = Util.DateTimeHelper.IsoStringToDateTime(messageElements[3], true);
                    if (datumOthers == DateTime.MinValue)
                    {
                        answer = new HzzoWsResult("ERR_DATETIME_FORMAT", "Cannot parse DateTime: " + messageElements[3]);
                        break;
                    }
                    // Parsing is culture-invariant, so "7.25" is 7.25 on any machine, and a comma
                    // counts as a thousands separator.
                    if (!decimal.TryParse(messageElements[4], NumberStyles.Number, CultureInfo.InvariantCulture, out var ukupno))
                    {
                        answer = new HzzoWsResult("ERR_DECIMAL_FORMAT", "Cannot parse decimal: " + messageElements[4]);
                        break;
                    }
                    // Unlike the amount, this count follows the current culture and the short
                    // range of -32768 to 32767; "70000" is rejected with ERR_SHORT_FORMAT.
                    if (!short.TryParse(messageElements[5], out var brojOthersStavki))
                    {
                        answer = new HzzoWsResult("ERR_SHORT_FORMAT", "Cannot parse short: " + messageElements[5]);
                        break;
                    }

                    // Position 6 may be absent for authorisation; the client then gets an empty
                    // string instead.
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
                    // Here position 6 is mandatory, since it is read directly, so cancellation
                    // requests need seven elements.
                    answer = _hzzoClientForOthers.StornoOthers(messageElements[0], messageElements[1], messageElements[2], datumOthersStornoZahtjeva, ukupnoStorno, brojZdravstvenihUslugaStorno, messageElements[6]);
                    break;
                default:
                    // The error code "-1" is returned for any type without a branch above.
                    answer = new HzzoWsResult("-1", "Unknown request: " + messageType);
                    break;
            }

            // Every path ends here, so error results also carry the original request; the array is
            // attached by reference.
            answer.MessageType = messageType;
            answer.MessageElements = messageElements;
            return answer;
        }
    }
}
