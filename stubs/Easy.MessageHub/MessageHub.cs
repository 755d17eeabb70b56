// A small stand-in for the outside library Easy.MessageHub, written from its callers in this repo.
// Thread-safe: subscriptions are kept in a copy-on-write array, so Publish never holds a lock
// while handlers run and handlers may subscribe or unsubscribe from inside a handler.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Easy.MessageHub
{
    /// <summary>The default in-process implementation of <see cref="IMessageHub"/>.</summary>
    public sealed class MessageHub : IMessageHub
    {
        private sealed class Subscription
        {
            internal readonly Guid Token;
            internal readonly Type MessageType;
            internal readonly Action<object> Handler;
            private int _active = 1;

            internal Subscription(Guid token, Type messageType, Action<object> handler)
            {
                Token = token;
                MessageType = messageType;
                Handler = handler;
            }

            internal bool IsActive => Volatile.Read(ref _active) == 1;

            internal void Deactivate() => Volatile.Write(ref _active, 0);
        }

        private static readonly Subscription[] NoSubscriptions = new Subscription[0];

        private readonly object _gate = new object();
        private Subscription[] _subscriptions = NoSubscriptions;
        private bool _disposed;

        public void Publish<T>(T message)
        {
            // A null message carries no runtime type, so the static type decides who gets it.
            Type messageType = message == null ? typeof(T) : message.GetType();
            object boxed = message;

            Subscription[] snapshot = Volatile.Read(ref _subscriptions);
            List<Exception> failures = null;

            foreach (Subscription subscription in snapshot)
            {
                // Skips handlers unsubscribed by an earlier handler of this same publish.
                if (!subscription.IsActive || !subscription.MessageType.IsAssignableFrom(messageType))
                {
                    continue;
                }

                try
                {
                    subscription.Handler(boxed);
                }
                catch (Exception e)
                {
                    (failures ?? (failures = new List<Exception>())).Add(e);
                }
            }

            if (failures == null)
            {
                return;
            }

            if (failures.Count == 1)
            {
                ExceptionDispatchInfo.Capture(failures[0]).Throw();
            }

            throw new AggregateException("More than one subscriber of " + messageType.FullName + " failed.", failures);
        }

        public Guid Subscribe<T>(Action<T> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            var subscription = new Subscription(Guid.NewGuid(), typeof(T), m => action((T)m));

            lock (_gate)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(MessageHub));
                }

                Subscription[] current = _subscriptions;
                var next = new Subscription[current.Length + 1];
                Array.Copy(current, next, current.Length);
                next[current.Length] = subscription;
                Volatile.Write(ref _subscriptions, next);
            }

            return subscription.Token;
        }

        public void Unsubscribe(Guid token)
        {
            lock (_gate)
            {
                Subscription[] current = _subscriptions;
                int index = Array.FindIndex(current, s => s.Token == token);
                if (index < 0)
                {
                    return;
                }

                current[index].Deactivate();
                var next = new Subscription[current.Length - 1];
                Array.Copy(current, 0, next, 0, index);
                Array.Copy(current, index + 1, next, index, current.Length - index - 1);
                Volatile.Write(ref _subscriptions, next);
            }
        }

        /// <summary>
        /// Drops every subscription. Later Publish and Unsubscribe calls do nothing; a later
        /// Subscribe throws ObjectDisposedException. A second call does nothing.
        /// </summary>
        public void Dispose()
        {
            lock (_gate)
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;
                foreach (Subscription subscription in _subscriptions)
                {
                    subscription.Deactivate();
                }

                Volatile.Write(ref _subscriptions, NoSubscriptions);
            }
        }
    }
}
