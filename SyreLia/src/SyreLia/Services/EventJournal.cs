/*
 * Writes events to a repository and keeps an in-memory record of the latest event timestamp for
 * each program. AddEventAsync rejects a null message, stores its EventTs under the program name,
 * then writes an EventDTO with a new GUID id. GetLastEvent reads that stored timestamp and
 * ResetLastEvent removes it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.InternalMessages;
using SyreLia.Storage;
using JetBrains.Annotations;

// ReSharper disable AccessToStaticMemberViaDerivedType

namespace SyreLia.Services
{
    public class EventJournal : IEventJournal
    {
        #region Private fields

        private readonly ISyreLiaRepository _eventRepository;
        /// <summary>
        /// Keyed by program name. Each AddEventAsync call overwrites the entry, so it holds the
        /// most recently added EventTs, which is not necessarily the latest one in time.
        /// </summary>
        private readonly Dictionary<string, DateTimeOffset> _lastEventCache;

        #endregion

        #region Constructor

        public EventJournal(ISyreLiaRepository eventRepository)
        {
            _eventRepository = eventRepository;
            _lastEventCache = new Dictionary<string, DateTimeOffset>();
        }

        #endregion

        #region AddEvent

        public async Task<Result> AddEventAsync(string program, string version, CytaviaEventMessage cytaviaEvent)
        {
            cytaviaEvent.CheckNotNull(nameof(cytaviaEvent));

            var id = Guid.NewGuid().ToString();

            // The timestamp is recorded before the repository write, so GetLastEvent reflects this
            // event even if the write reports failure.
            _lastEventCache[program] = cytaviaEvent.EventTs;
            return await _eventRepository.WriteEventAsync(new EventDTO
            {
                Id = id,
                CreatedTs = cytaviaEvent.EventTs.UtcDateTime,
                Category = cytaviaEvent.Category,
                EventName = cytaviaEvent.CytaviaEventType,
                Last = cytaviaEvent.Last,
                ExitStatus = cytaviaEvent.ExitStatus,
                Request = cytaviaEvent.Request,
                Result = cytaviaEvent.Result,
                Packet = program,
                Version = version,
                Note = cytaviaEvent.Note,
                RunId = cytaviaEvent.RunId,
                ServerId = cytaviaEvent.ServerId
            });
        }

        /// <summary>
        /// A program with no recorded event, or one cleared by ResetLastEvent, yields
        /// DateTimeOffset.MaxValue rather than an exception.
        /// </summary>
        public DateTimeOffset GetLastEvent(string program) => _lastEventCache.TryGetValue(program, out var res) ? res : DateTimeOffset.MaxValue;

        public void ResetLastEvent(string program) => _lastEventCache.Remove(program);

        #endregion

    }
}
