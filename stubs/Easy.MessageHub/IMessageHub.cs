// A small stand-in for the outside library Easy.MessageHub, written from its callers in this repo.
// Only the members the repo calls are here: Publish, Subscribe, Unsubscribe and Dispose.
using System;

namespace Easy.MessageHub
{
    /// <summary>
    /// An in-process publish/subscribe hub. A subscriber of T receives every published message
    /// whose runtime type is assignable to T.
    /// </summary>
    public interface IMessageHub : IDisposable
    {
        /// <summary>
        /// Delivers the message synchronously, on the calling thread, to every matching
        /// subscriber in subscription order. If handlers throw, the others still run and the
        /// failure is rethrown afterwards (one exception as is, several as an AggregateException).
        /// </summary>
        void Publish<T>(T message);

        /// <summary>Registers the action and returns the token that Unsubscribe takes.</summary>
        Guid Subscribe<T>(Action<T> action);

        /// <summary>Removes the subscription; an unknown or already removed token is ignored.</summary>
        void Unsubscribe(Guid token);
    }
}
