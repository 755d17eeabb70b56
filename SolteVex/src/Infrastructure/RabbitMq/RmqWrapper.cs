/*
 * Gives the program a blocking RabbitMQ client: it builds a bus from the context's connection
 * parameters and the conventions, declares topic exchanges and queues, publishes messages, starts
 * consumers and reports connection health. OpenBus must run before the other calls, because it
 * creates the bus and the service provider that they read. Every synchronous method blocks on the
 * asynchronous broker calls and checks the context's main cancellation token between steps. After
 * most failures a method retries, up to three more times, and when the innermost exception
 * mentions "closed" the bus and its service provider are first built again. Connection events are
 * logged, and a reconnect is also announced on the message hub.
 */
using System;
using System.Buffers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.InternalMessages;
using Pelneto.Log;
using SolteVex.StartUp;
using EasyNetQ;
using EasyNetQ.Consumer;
using EasyNetQ.Persistent;
using Microsoft.Extensions.DependencyInjection;

namespace SolteVex.Infrastructure.RabbitMq
{
    /// <summary>
    /// The sibling TaldaRio wrapper (EasyNetQ 7) ported to EasyNetQ 8: the bus comes from
    /// AddEasyNetQ, and the asynchronous broker calls are awaited in place.
    /// </summary>
    public class RmqWrapper : IRmqWrapper, IDisposable
    {
        /// <summary>
        /// Service provider built by GetBus; SendMessage resolves its serializer here and Dispose
        /// disposes it, so it stays null until OpenBus has run.
        /// </summary>
        private ServiceProvider _services;
        /// <summary>
        /// The bus resolved from _services; GetBus replaces both together, so they always come from
        /// the same provider.
        /// </summary>
        private IBus _bus;
        /// <summary>
        /// Set by the first Dispose call so that later calls return at once.
        /// </summary>
        private bool disposed;
        private readonly IRmqConventions _rmqConventions;
        private readonly ILogger _logger;
        private readonly ISolteVexContext _context;
        /// <summary>
        /// The context's main token, read once in the constructor; every broker call and retry loop
        /// checks it.
        /// </summary>
        private readonly CancellationToken _ct;
        /// <summary>
        /// Injected TLS check that RemoteCertificateValidation passes each certificate decision to.
        /// </summary>
        private readonly Func<object, X509Certificate, X509Chain, SslPolicyErrors, bool> _remoteCertificateValidator;
        /// <summary>
        /// Receives an RmqConnected message each time the bus reports a connection.
        /// </summary>
        private readonly Easy.MessageHub.IMessageHub _messageHub;

        /// <summary>
        /// Blocks until the consumer has started; disposing the returned object stops consuming
        /// from the queue.
        /// </summary>
        public IDisposable Consume(EasyNetQ.Topology.Queue queue, Action<IHandlerRegistration> addHandlers)
            => new Consumer(_bus.Advanced.ConsumeAsync(queue, addHandlers).GetAwaiter().GetResult());

        /// <summary>
        /// Only stores its dependencies; no connection is made until OpenBus.
        /// </summary>
        public RmqWrapper(
            ISolteVexContext context,
            IRmqConventions rmqConventions,
            Func<object, X509Certificate, X509Chain, SslPolicyErrors, bool> remoteCertificateValidator,
            Easy.MessageHub.IMessageHub messageHub)
        {
            _context = context;
            _rmqConventions = rmqConventions;
            _messageHub = messageHub;
            _logger = _context.Logger;
            _remoteCertificateValidator = remoteCertificateValidator;
            _ct = context.MainCancellationToken;
        }

        /// <summary>
        /// Called through the factory that GetBus hands to AddEasyNetQ, so a rebuilt bus reads the
        /// current parameters again.
        /// </summary>
        private ConnectionConfiguration CreateConnectionConfiguration()
        {
            var hc = new HostConfiguration(_context.RmqConnectionParams.RmqServer, _context.RmqConnectionParams.RmqPort);
            hc.Ssl.Enabled = _context.RmqConnectionParams.RmqTlsEnabled;
            // The TLS server name is the broker host itself, so the certificate is matched against
            // the name used to connect.
            hc.Ssl.ServerName = _context.RmqConnectionParams.RmqServer;
            hc.Ssl.CertPath = _context.RmqConnectionParams.RmqCertPath;
            hc.Ssl.CertPassphrase = _context.RmqConnectionParams.RmqCertPassphrase;
            // Certificate checks go through the instance method, which forwards them to the
            // injected validator.
            hc.Ssl.CertificateValidationCallback += RemoteCertificateValidation;

            var cc = new ConnectionConfiguration
            {
                Port = _context.RmqConnectionParams.RmqPort,
                VirtualHost = _context.RmqConnectionParams.RmqVHost,
                UserName = _context.RmqConnectionParams.RmqUserName,
                Password = _context.RmqConnectionParams.RmqPassword,

                Product = _rmqConventions.ProductName,
                RequestedHeartbeat = _rmqConventions.RequestedHeartBeat,
                PrefetchCount = _rmqConventions.PrefetchCount,
                PublisherConfirms = _rmqConventions.PublisherConfirms,
                PersistentMessages = _rmqConventions.PersistentMessages,
                Platform = _rmqConventions.StationId
            };
            // Exactly one host is configured, so there is no failover to another broker.
            cc.Hosts.Add(hc);
            return cc;
        }

        private bool RemoteCertificateValidation(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors) => _remoteCertificateValidator(sender, certificate, chain, sslPolicyErrors);

        /// <summary>
        /// Declares the exchange (and optionally a bound queue) once, then serializes and publishes
        /// the message in a loop; failures come back as a failed Result rather than as exceptions.
        /// </summary>
        public Result SendMessage<T>(
            T mesage,
            string exchangeName,
            string routingKey,
            int expirationTimeout = 0,
            string queueName = "",
            int perQueueTtl = 0,
            int retryCount = 3,
            bool exchangeDurable = true,
            bool queueDurable = true,
            bool queueAutoDelete = false) where T : class
        {
            Preconditions.CheckNotNull(mesage, nameof(mesage));

            // The runtime type name goes into the Type property and the log text, while
            // serialization below uses typeof(T).
            string typeName = mesage.GetType().Name;
            MessageProperties mp = MakeMessageProperties(typeName, expirationTimeout);
            string funcName = $"RmqWrapper.SendMessage<{typeName}>";

            // A cancelled token stops the send before any broker call is made.
            if (_ct.IsCancellationRequested)
            {
                return Result.Fail("CancellationRequested");
            }
            EasyNetQ.Topology.Exchange ex;
            try
            {
                // The publish infrastructure has its own retry loop, so the loop below only
                // repeats the publish.
                Result<EasyNetQ.Topology.Exchange> result = EnsurePublishInfrastructure(
                    exchangeName, routingKey, queueName, perQueueTtl, exchangeDurable, queueDurable, queueAutoDelete);
                if (result.Failure)
                {
                    return Result.Fail($"{funcName}: EnsurePublishInfrastructure queueName={queueName}, exchangeName={exchangeName} Error={result.Error}");
                }
                ex = result.Value;
            }
            catch (Exception e)
            {
                string errorMessage = $"{funcName}: EnsurePublishInfrastructure queueName={queueName}, exchangeName={exchangeName}";
                _logger.LogException(errorMessage, e);
                return Result.Fail(errorMessage);
            }

            _logger.LogDebug($"{funcName}: exchange={exchangeName} routingKey={routingKey} start");
            while (true)
            {
                try
                {
                    // Resolved on each pass so that after CheckRmqServer rebuilds the container,
                    // the new provider's serializer is used.
                    ISerializer serializer = _services.GetRequiredService<ISerializer>();
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail("CancellationRequested");
                    }
                    // The pooled buffer is released only after the publish has completed.
                    using (IMemoryOwner<byte> body = serializer.MessageToBytes(typeof(T), mesage))
                    {
                        // The third argument marks the publish as mandatory.
                        _bus.Advanced.PublishAsync(ex, routingKey, true, mp, body.Memory, _ct).GetAwaiter().GetResult();
                    }
                    _logger.LogDebug($"{funcName}: exchange={exchangeName} routingKey={routingKey} sent");
                    return Result.Ok();
                }
                catch (Exception e)
                {
                    // With the default of 3, the value checked goes 3, 2, 1, 0 over four failures,
                    // so the fourth failure returns "RetryCount"; a retryCount of 0 allows one
                    // attempt only.
                    if (retryCount-- < 1)
                    {
                        return Result.Fail("RetryCount");
                    }
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail("CancellationRequested");
                    }
                    // May rebuild the bus before the loop tries again straight away.
                    CheckRmqServer(e);
                }
            }
        }

        /// <summary>
        /// Declares a topic exchange and a queue, optionally purges the queue, then binds them with
        /// the routing key and returns the queue for Consume; it retries like SendMessage.
        /// </summary>
        public Result<EasyNetQ.Topology.Queue> EnsureConsumeInfrastructure(
            string queueName,
            string exchangeName,
            string routingKey,
            int perQueueTtlMs = 0,
            bool purge = false,
            bool exchangeDurable = true,
            bool queueDurable = true,
            bool queueAutoDelete = false)
        {
            int retryCount = 3;
            while (true)
            {
                try
                {
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>("CancellationRequested");
                    }
                    IAdvancedBus bus = _bus.Advanced;
                    // The exchange is declared as a topic exchange and not auto-deleted; declaring
                    // an exchange that already exists with the same settings does nothing.
                    EasyNetQ.Topology.Exchange ex = bus.ExchangeDeclareAsync(exchangeName, ExchangeType.Topic, exchangeDurable, false, null, _ct).GetAwaiter().GetResult();
                    EasyNetQ.Topology.Queue qu = DeclareQueue(bus, queueName, perQueueTtlMs, queueDurable, queueAutoDelete);
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>("CancellationRequested");
                    }
                    // The purge runs after the declare and before the bind, so messages left from
                    // an earlier run are dropped before new routing starts.
                    if (purge)
                    {
                        bus.QueuePurgeAsync(queueName, _ct).GetAwaiter().GetResult();
                    }
                    bus.BindAsync(ex, qu, routingKey, _ct).GetAwaiter().GetResult();
                    return Result.Ok(qu);
                }
                catch (Exception e)
                {
                    if (retryCount-- < 1)
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>("RetryCount");
                    }
                    // An exception whose message mentions "interrupted" ends the loop at once with
                    // that message and is not retried.
                    if (e.Message.Contains("interrupted"))
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>(e.Message);
                    }
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>("CancellationRequested");
                    }
                    CheckRmqServer(e);
                }
            }
        }

        /// <summary>
        /// Creates the bus only if none exists yet and subscribes the logging handlers; a bus that
        /// CheckRmqServer builds later is not subscribed here.
        /// </summary>
        public void OpenBus()
        {
            IAdvancedBus bus = GetBus().Advanced;
            bus.Disconnected += RmqDisconnected;
            bus.Connected += RmqConnected;
        }

        /// <summary>
        /// Forces the producer connection, then reports success only if its state reads Connected;
        /// any exception becomes a failed Result that carries its message.
        /// </summary>
        public async Task<Result> CheckHealthAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await _bus.Advanced.EnsureConnectedAsync(PersistentConnectionType.Producer, cancellationToken).ConfigureAwait(false);
                if (_bus.Advanced.GetConnectionStatus(PersistentConnectionType.Producer).State == PersistentConnectionState.Connected)
                {
                    return Result.Ok();
                }
                return Result.Fail("Cannot connect to the RabbitMQ.");
            }
            catch (Exception e)
            {
                return Result.Fail("Cannot connect to the RabbitMQ. " + e.Message);
            }
        }

        /// <summary>
        /// Raised by the bus on each connect; the hub message lets other parts of the program react
        /// to it.
        /// </summary>
        private void RmqConnected(object sender, ConnectedEventArgs e)
        {
            _logger.LogInfo("RmqWrapper.RmqConnected");
            _messageHub.Publish(new RmqConnected());
        }

        /// <summary>
        /// Logs "host:port", with the reason appended after a space when one is given.
        /// </summary>
        private void RmqDisconnected(object sender, DisconnectedEventArgs e)
        {
            string x = $"{e.Hostname}:{e.Port}";
            if (!string.IsNullOrWhiteSpace(e.Reason))
            {
                x += " " + e.Reason;
            }
            _logger.LogInfo("RmqWrapper.RmqDisconnected: " + x);
        }

        /// <summary>
        /// A positive expirationTimeout of 5000 gives a 5-second per-message expiration; 0 or a
        /// negative value leaves Expiration null, so the message does not expire.
        /// </summary>
        private MessageProperties MakeMessageProperties(string messageType, int expirationTimeout = 0)
        {
            MessageProperties mp = new MessageProperties
            {
                Type = messageType,
                DeliveryMode = MessageDeliveryMode.NonPersistent,
                AppId = _rmqConventions.ProductName,
                Timestamp = DateTime.UtcNow.Ticks,
                Expiration = expirationTimeout > 0 ? TimeSpan.FromMilliseconds(expirationTimeout) : (TimeSpan?)null
            };
            return mp;
        }

        /// <summary>
        /// Returns the declared exchange for publishing; the retry and "interrupted" rules match
        /// EnsureConsumeInfrastructure, but there is no purge step.
        /// </summary>
        private Result<EasyNetQ.Topology.Exchange> EnsurePublishInfrastructure(
            string exchangeName,
            string routingKey = "",
            string queueName = "",
            int perQueueTtlMs = 0,
            bool exchangeDurable = true,
            bool queueDurable = true,
            bool queueAutoDelete = false)
        {
            int retryCount = 3;
            while (true)
            {
                try
                {
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Exchange>("CancellationRequested");
                    }
                    IAdvancedBus bus = _bus.Advanced;
                    EasyNetQ.Topology.Exchange ex = bus.ExchangeDeclareAsync(exchangeName, ExchangeType.Topic, exchangeDurable, false, null, _ct).GetAwaiter().GetResult();
                    // A queue is declared and bound only when both queueName and routingKey are set.
                    if (!string.IsNullOrWhiteSpace(queueName) && !string.IsNullOrWhiteSpace(routingKey))
                    {
                        EasyNetQ.Topology.Queue qu = DeclareQueue(bus, queueName, perQueueTtlMs, queueDurable, queueAutoDelete);
                        bus.BindAsync(ex, qu, routingKey, _ct).GetAwaiter().GetResult();
                    }
                    return Result.Ok(ex);
                }
                catch (Exception e)
                {
                    if (retryCount-- < 1)
                    {
                        return Result.Fail<EasyNetQ.Topology.Exchange>("RetryCount");
                    }
                    if (e.Message.Contains("interrupted"))
                    {
                        return Result.Fail<EasyNetQ.Topology.Exchange>(e.Message);
                    }
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Exchange>("CancellationRequested");
                    }
                    CheckRmqServer(e);
                }
            }
        }

        /// <summary>
        /// A TTL of zero or less declares the queue without a message TTL; the TTL is in ms.
        /// </summary>
        private EasyNetQ.Topology.Queue DeclareQueue(IAdvancedBus bus, string queueName, int perQueueTtlMs, bool queueDurable, bool queueAutoDelete)
        {
            // Durability and auto-delete are passed on each time, so a redeclare must match any
            // existing queue of the same name.
            return bus.QueueDeclareAsync(queueName, c =>
            {
                if (perQueueTtlMs > 0)
                    c.WithMessageTtl(TimeSpan.FromMilliseconds(perQueueTtlMs));
                c.AsDurable(queueDurable);
                c.AsAutoDelete(queueAutoDelete);
            }, _ct).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Walks to the innermost exception and makes a new bus only when that message mentions
        /// "closed".
        /// </summary>
        private void CheckRmqServer(Exception e)
        {
            // For an AggregateException wrapping an exception whose message is "Already closed",
            // the loop stops at the inner one and the bus is rebuilt.
            Exception innermost = e;
            while (innermost.InnerException != null)
            {
                innermost = innermost.InnerException;
            }
            // An exception with no inner exception never triggers a rebuild, even if its own
            // message says "closed".
            if (innermost != e && innermost.Message.Contains("closed"))
            {
                GetBus(true);
            }
        }

        /// <summary>
        /// Builds a fresh service collection with the EasyNetQ registrations when there is no bus
        /// yet or when createNew is true; otherwise it returns the existing bus.
        /// </summary>
        private IBus GetBus(bool createNew = false)
        {
            if (_bus == null || createNew)
            {
                // The previous provider is overwritten here without being disposed.
                _services = new ServiceCollection()
                    .AddEasyNetQ(_ => CreateConnectionConfiguration())
                    .UseLegacyConventions()
                    .Services.BuildServiceProvider();
                _bus = _services.GetRequiredService<IBus>();
            }
            return _bus;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing the provider disposes the bus it owns; both fields are cleared afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (_services != null)
            {
                _services.GuardedDispose();
                _services = null;
                _bus = null;
            }

            disposed = true;
            _logger.LogInfo("RmqWrapper.Dispose finished");
        }

        /// <summary>
        /// EasyNetQ 8 hands back an IAsyncDisposable consumer; Dispose stops it.
        /// </summary>
        private sealed class Consumer : IDisposable
        {
            private readonly IAsyncDisposable _consumer;

            public Consumer(IAsyncDisposable consumer) => _consumer = consumer;

            /// <summary>
            /// Blocks the calling thread until the asynchronous consumer has finished shutting
            /// down.
            /// </summary>
            public void Dispose() => _consumer.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
