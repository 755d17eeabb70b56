/*
 * Keeps events for each program: reads the last event time, appends a versioned event
 * asynchronously, and resets the last event.
 */
using System;
using System.Threading.Tasks;
using Pelneto.FailureHandling;
using Pelneto.InternalMessages;

namespace SyreLia.Services
{
    public interface IEventJournal
    {
        DateTimeOffset GetLastEvent(string program);
        Task<Result> AddEventAsync(string program, string version, CytaviaEventMessage cytaviaEvent);
        void ResetLastEvent(string program);
    }
}
