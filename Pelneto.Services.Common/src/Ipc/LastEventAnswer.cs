/*
 * Turns an "event" reply into typed fields that describe the answering program: the time of its
 * last event, version, run id, start time, address and process id. TryParse checks the answer
 * type, then the "event" key, then five more keys, in that order. At the first failure it logs and
 * returns false before any property is assigned. GetLastEvent on the server also returns an
 * unparsed instance, with default properties, when the client is unknown or gives no reply.
 */
using System;
using Pelneto.Extensions;
using Pelneto.Log;
using Pelneto.Util;

namespace Pelneto.Ipc
{
    public class LastEventAnswer
    {
        private readonly ILogger _logger;
        public DateTime LastEventTs { get; set; }
        public string ProgramVersion { get; set; }
        public string CurrentRunId { get; set; }
        public string ProgramStarted { get; set; }
        public string MyAddress { get; set; }
        public string ProgramPid { get; set; }
        public LastEventAnswer(ILogger logger)
        {
            _logger = logger;
        }
        public bool TryParse(CytaviaAnswer answer)
        {
            Preconditions.CheckNotNull(answer, nameof(answer));
            var source = $"{nameof(LastEventAnswer)}.{nameof(TryParse)}";
            if (answer.AnswerType != "event")
            {
                _logger.LogError($"{source} odgovor {answer.AnswerType} nije očekivani event");
                return false ;
            }
        
            // A null Content fails here, so the ContainsKey checks below never run against null.
            if (answer.Content == null || !answer.Content.TryGetValue("event", out var eventDateTimeStr))
            {
                _logger.LogError($"{source} ne postoji event u odgovoru {answer.AnswerType}");
                return false;
            }

            if (!answer.Content.ContainsKey("Version") || !answer.Content.ContainsKey("Id")
                || !answer.Content.ContainsKey("Started") || !answer.Content.ContainsKey("Address")
                || !answer.Content.ContainsKey("Pid"))
            {
                _logger.LogError($"{source} nepotpun odgovor {answer.AnswerType}");
                return false;
            }

            // This can still throw on a malformed timestamp even after the key checks have passed.
            // The service sends its UTC clock without a zone; marked UTC so a DateTimeOffset made
            // from it keeps that time.
            LastEventTs = DateTime.SpecifyKind(DateTimeHelper.IsoStringToDateTime(eventDateTimeStr, false), DateTimeKind.Utc);
            // These indexers cannot throw for a missing key, because every key was checked above.
            ProgramVersion = answer.Content["Version"];
            CurrentRunId = answer.Content["Id"];
            ProgramStarted = answer.Content["Started"];
            MyAddress = answer.Content["Address"];
            ProgramPid = answer.Content["Pid"];
            
            return true;

        }
    }
}
