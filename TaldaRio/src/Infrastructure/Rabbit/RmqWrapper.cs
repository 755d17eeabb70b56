/*
 * Wraps an EasyNetQ bus for the service, blocking on each asynchronous broker call. It builds the
 * broker connection from the context's connection parameters and the conventions, declares
 * exchanges, queues and bindings, publishes messages and starts consumers. OpenBus has to run
 * first, because the other broker-facing members go through _bus. Publishing and declaring share
 * one retry scheme: a failed step is retried up to three more times, and CheckRmqServer may swap
 * in a freshly built bus when the innermost error reports a closed connection. Providers of
 * swapped-out buses are kept in _replacedServices and released with the current one in Dispose.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.InternalMessages;
using Pelneto.Log;
using TaldaRio.StartUp;
using EasyNetQ;
using EasyNetQ.Consumer;
using EasyNetQ.Persistent;
using Microsoft.Extensions.DependencyInjection;

namespace TaldaRio.Infrastructure.Rabbit
{
    /// <summary>
    /// Ported to EasyNetQ 8: the bus comes from AddEasyNetQ and the broker calls are the
    /// asynchronous ones, awaited in place.
    /// </summary>
    public class RmqWrapper : IRmqWrapper, IDisposable
    {
        /// <summary>
        /// Provider that owns the current _bus; GetBus replaces it on every rebuild.
        /// </summary>
        private ServiceProvider _services;
        /// <summary>
        /// Providers of buses replaced after a closed connection, locked on itself while being
        /// added to or drained.
        /// </summary>
        private readonly List<ServiceProvider> _replacedServices = new List<ServiceProvider>();
        private IBus _bus;
        private bool disposed;
        private readonly IRmqConventions _rmqConventions;
        private readonly ILogger _logger;
        private readonly IFenmeNexWsContext _context;
        /// <summary>
        /// The context's main token, checked between broker steps so that a shutdown ends the retry
        /// loops with a CancellationRequested failure.
        /// </summary>
        private readonly CancellationToken _ct;
        private readonly Func<object, X509Certificate, X509Chain, SslPolicyErrors, bool> _remoteCertificateValidator;
        private readonly Easy.MessageHub.IMessageHub _messageHub;

        /// <summary>
        /// Blocks until the consumer is started on the given queue; disposing the returned object
        /// stops it.
        /// </summary>
        public IDisposable Consume(EasyNetQ.Topology.Queue queue, Action<IHandlerRegistration> addHandlers) => new Consumer(_bus.Advanced.ConsumeAsync(queue, addHandlers).GetAwaiter().GetResult());

        public RmqWrapper(
            IFenmeNexWsContext context, 
            IRmqConventions rmqConventions,
            Func<object, X509Certificate, X509Chain, SslPolicyErrors, bool> remoteCertificateValidator,
            Easy.MessageHub.IMessageHub messageHub
        )
        {
            _context = context;
            _rmqConventions = rmqConventions;
            _messageHub = messageHub;

            _logger = _context.Logger;
            _remoteCertificateValidator = remoteCertificateValidator;
            _ct = context.MainCancellationToken;
        }

        private ConnectionConfiguration CreateConnectionConfiguration()
        {
            // Connection parameters are read from the context at each call, so a rebuilt bus uses
            // whatever the context holds at that moment.
            HostConfiguration hc = new HostConfiguration(_context.RmqConnectionParams.RmqServer, _context.RmqConnectionParams.RmqPort);
            hc.Ssl.Enabled = _context.RmqConnectionParams.RmqTlsEnabled;
            hc.Ssl.ServerName = _context.RmqConnectionParams.RmqServer;
            hc.Ssl.CertPath = _context.RmqConnectionParams.RmqCertPath;
            hc.Ssl.CertPassphrase = _context.RmqConnectionParams.RmqCertPassphrase;
            // TLS certificate checks go through RemoteCertificateValidation to the validator
            // handed to the constructor.
            hc.Ssl.CertificateValidationCallback += RemoteCertificateValidation;

            // Heartbeat, prefetch count, publisher confirms and persistence come from the
            // conventions, while credentials and the virtual host come from the context.
            ConnectionConfiguration cc = new ConnectionConfiguration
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
                Platform = _rmqConventions.StationId,
            };
            cc.Hosts.Add(hc);

            return cc;
        }

        private bool RemoteCertificateValidation(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors) => _remoteCertificateValidator(sender, certificate, chain, sslPolicyErrors);

        /// <summary>
        /// Publishes one message after making sure its exchange, and optionally a bound queue,
        /// exist. expirationTimeout is a per-message expiry in milliseconds and perQueueTtl a queue
        /// message TTL in seconds; zero or less leaves either unset. Broker failures come back as a
        /// failed Result rather than an exception, while a null message is rejected by CheckNotNull
        /// before any broker work.
        /// </summary>
        public Result SendMessage<T>(
            T mesage, 
            string exchangeName,
            string routingKey,
            int expirationTimeout = 0,
            string queueName = "",
            int perQueueTtl = 0,
            int retryCount = 3,
            bool exchangeDurable = false,
            bool queueDurable = false,
            bool queueAutoDelete = false) where T : class
        {
            Preconditions.CheckNotNull(mesage, nameof(mesage));

            // The AMQP type header takes the runtime class name of the message, while the body is
            // serialised against T further down.
            string typeName = mesage.GetType().Name;
            MessageProperties mp = MakeMessageProperties(typeName, expirationTimeout);
            string funcName = $"RmqWrapper.SendMessage<{typeName}>";

            if (_ct.IsCancellationRequested)
            {
                return Result.Fail("CancellationRequested");
            }
            EasyNetQ.Topology.Exchange ex;
            try
            {
                // Declaration has its own retry loop; a Result failure and a thrown exception both
                // end the send before any publish attempt.
                Result<EasyNetQ.Topology.Exchange> result = EnsurePublishInfrastructure(
                    exchangeName, 
                    routingKey, 
                    queueName, 
                    perQueueTtl,
                    exchangeDurable,
                    queueDurable,
                    queueAutoDelete);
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
            if (_ct.IsCancellationRequested)
            {
                return Result.Fail("CancellationRequested");
            }
            // Held locally so that a bus swapped in by CheckRmqServer is the one used by the next
            // attempt.
            IAdvancedBus bus = _bus.Advanced;
            while (true)
            {
                // The serializer is fetched from _services on each attempt, so after a bus rebuild
                // the new provider's serializer is used.
                try
                {
                    // test serializer
                    ISerializer serializer = _services.GetRequiredService<ISerializer>();
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail("CancellationRequested");
                    }
                    // Each attempt serialises the message again, so a retry after a reconnect
                    // publishes a fresh body.
                    IMemoryOwner<byte> body = serializer.MessageToBytes(typeof(T), mesage);
                    // Published with the mandatory flag set, waiting synchronously for the call to
                    // complete.
                    bus.PublishAsync(ex, routingKey, true, mp, body.Memory, _ct).GetAwaiter().GetResult();
                    _logger.LogDebug($"{funcName}: exchange={exchangeName} routingKey={routingKey} sent");
                    return Result.Ok();
                }
                catch (Exception e)
                {
                    // With the default retryCount of 3 the test passes at 3, 2 and 1 and fails at
                    // 0, so a message gets at most four publish attempts before the RetryCount
                    // failure.
                    if (retryCount-- < 1)
                    {
                        return Result.Fail("RetryCount");
                    }
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail("CancellationRequested");
                    }
                    bus = CheckRmqServer(e, bus);
                }
            }
        }

        /// <summary>
        /// Declares a topic exchange and a queue, optionally purges the queue, binds the two with
        /// routingKey and returns the queue for Consume. Retries work as in
        /// EnsurePublishInfrastructure, and here the queue auto-deletes by default.
        /// </summary>
        public Result<EasyNetQ.Topology.Queue> EnsureConsumeInfrastructure(
            string queueName,
            string exchangeName,
            string routingKey,
            int perQueueTtl = 0,
            bool purge = false,
            bool exchangeDurable = false,
            bool queueDurable = false,
            bool queueAutoDelete = true)
        {
            int retryCount = 3;
            IAdvancedBus bus = _bus.Advanced;
            while (true)
            {
                try
                {
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>("CancellationRequested");
                    }
                    EasyNetQ.Topology.Exchange ex = bus.ExchangeDeclareAsync(exchangeName, ExchangeType.Topic, exchangeDurable, false, null, _ct).GetAwaiter().GetResult();
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>("CancellationRequested");
                    }
                    EasyNetQ.Topology.Queue qu;
                    // A positive perQueueTtl becomes a queue message TTL in seconds, so 30 gives
                    // 30 seconds; zero or less declares the queue without one.
                    if (perQueueTtl > 0)
                    {
                        TimeSpan ttl = TimeSpan.FromSeconds(perQueueTtl);
                        qu = bus.QueueDeclareAsync(queueName, c =>
                        {
                            c.WithMessageTtl(ttl);
                            c.AsDurable(queueDurable);
                            c.AsAutoDelete(queueAutoDelete);
                        }, _ct).GetAwaiter().GetResult();
                    }
                    else
                    {
                        qu = bus.QueueDeclareAsync(queueName, c => { c.AsDurable(queueDurable); c.AsAutoDelete(queueAutoDelete); }, _ct).GetAwaiter().GetResult();
                    }
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>("CancellationRequested");
                    }
                    // The purge runs before the binding is added, so it clears only messages
                    // already sitting in the queue.
                    if (purge)
                    {
                        bus.QueuePurgeAsync(queueName, _ct).GetAwaiter().GetResult();
                    }
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>("CancellationRequested");
                    }
                    bus.BindAsync(ex, qu, routingKey, _ct).GetAwaiter().GetResult();
                    return Result.Ok(qu);
                }
                catch (AggregateException ae)
                {
                    // An inner error containing interrupted ends the call at once, before the
                    // retry budget is touched; otherwise the wrapper exception goes to
                    // CheckRmqServer.
                    foreach (Exception e in ae.InnerExceptions)
                    {
                        if (e.Message.Contains("interrupted"))
                        {
                            return Result.Fail<EasyNetQ.Topology.Queue>(e.Message);
                        }                     
                    }
                    if (retryCount-- < 1)
                    {
                       return Result.Fail<EasyNetQ.Topology.Queue>("RetryCount");
                    }
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>("CancellationRequested");
                    }
                    bus = CheckRmqServer(ae, bus);
                }
                catch (Exception e)
                {
                    // error.... not available... login error..
                    if (retryCount-- < 1)
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>("RetryCount");
                    }
                    // Here the retry budget is checked first, so once it is spent the result is
                    // RetryCount even for an interrupted message.
                    if (e.Message.Contains("interrupted"))
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>(e.Message);
                    }
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Queue>("CancellationRequested");
                    }
                    bus = CheckRmqServer(e, bus);
                }
            }          
        }

        /// <summary>
        /// Builds the first bus and attaches the connection event handlers to it.
        /// </summary>
        public void OpenBus()
        {
            _bus = GetBus();
            IAdvancedBus bus = _bus.Advanced;
            bus.Disconnected += RmqDisconnected;
            bus.Connected += RmqConnected;
        }

        /// <summary>
        /// Forces the producer connection open, then reports success only if its status reads
        /// Connected; any exception becomes a failed Result carrying its message.
        /// </summary>
        public async Task<Result> CheckHealthAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await _bus.Advanced.EnsureConnectedAsync(PersistentConnectionType.Producer, cancellationToken);
                if (_bus.Advanced.GetConnectionStatus(PersistentConnectionType.Producer).State == PersistentConnectionState.Connected)
                {
                    return Result.Ok();
                }
                return  Result.Fail("Cannot connect to the RabbitMQ.");
            }
            catch (Exception e)
            {
                return Result.Fail("Cannot connect to the RabbitMQ. " + e.Message);
            }
        }

        /// <summary>
        /// Each connection is announced to other components as an RmqConnected message on the hub.
        /// </summary>
        private void RmqConnected(object sender, ConnectedEventArgs e)
        {
            _logger.LogInfo("RmqWrapper.RmqConnected");
            _messageHub.Publish(new RmqConnected());
        }

        private void RmqDisconnected(object sender, DisconnectedEventArgs e)
        {
            // Logs host:port, with the reason appended only when one is given.
            string x = $"{e.Hostname}:{e.Port}";
            if (!string.IsNullOrWhiteSpace(e.Reason))
            {
                x += " " + e.Reason;
            }
            _logger.LogInfo("RmqWrapper.RmqDisconnected: " + x);
        }

        private MessageProperties MakeMessageProperties(string messageType, int expirationTimeout = 0)
        {
            // Messages are non-persistent and carry the product name as AppId and the current UTC
            // tick count as Timestamp. An expirationTimeout of 5000 sets a five-second expiry,
            // while zero or less leaves Expiration null.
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
        /// Returns the exchange to publish to, with up to four attempts as in SendMessage; an error
        /// message containing interrupted stops the retries.
        /// </summary>
        private Result<EasyNetQ.Topology.Exchange> EnsurePublishInfrastructure(
            string exchangeName,
            string routingKey = "",
            string queueName = "",
            int perQueueTtl = 0,
            bool exchangeDurable = false,
            bool queueDurable = false,
            bool queueAutoDelete = false)
        {
            int retryCount = 3;
            IAdvancedBus bus = _bus.Advanced;
            while (true)
            {
                try
                {
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<EasyNetQ.Topology.Exchange>("CancellationRequested");
                    }
                    EasyNetQ.Topology.Exchange ex = bus.ExchangeDeclareAsync(exchangeName, ExchangeType.Topic, exchangeDurable, false, null, _ct).GetAwaiter().GetResult();
                    // The queue is declared and bound only when both queueName and routingKey are
                    // non-blank; otherwise only the exchange is declared.
                    if (!string.IsNullOrWhiteSpace(queueName) && !string.IsNullOrWhiteSpace(routingKey))
                    {
                        if (_ct.IsCancellationRequested)
                        {
                            return Result.Fail<EasyNetQ.Topology.Exchange>("CancellationRequested");
                        }
                        EasyNetQ.Topology.Queue qu;
                        if (perQueueTtl > 0)
                        {
                            TimeSpan ttl = TimeSpan.FromSeconds(perQueueTtl);
                            qu = bus.QueueDeclareAsync(queueName, c =>
                            {
                                c.WithMessageTtl(ttl);
                                c.AsDurable(queueDurable);
                                c.AsAutoDelete(queueAutoDelete);
                            }, _ct).GetAwaiter().GetResult();
                        }
                        else
                        {
                            qu = bus.QueueDeclareAsync(queueName, c => { c.AsDurable(queueDurable); c.AsAutoDelete(queueAutoDelete); }, _ct).GetAwaiter().GetResult();
                        }
                        if (_ct.IsCancellationRequested)
                        {
                            return Result.Fail<EasyNetQ.Topology.Exchange>("CancellationRequested");
                        }
                        bus.BindAsync(ex, qu, routingKey, _ct).GetAwaiter().GetResult();
                    }
                  
                    return Result.Ok(ex);
                }
                catch (Exception e)
                {
                    // error.... not available... login error..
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
                    bus = CheckRmqServer(e, bus);
                }
            }
        }

        private IAdvancedBus CheckRmqServer(Exception e, IAdvancedBus old)
        {
            // Walks down to the innermost exception. Only a message there containing closed
            // rebuilds the bus; any other error returns the old bus for the caller to retry on.
            if (e.InnerException != null)
            {
                Exception innermost = e.InnerException;
                while (innermost.InnerException != null)
                {
                    innermost = innermost.InnerException;
                }
                if (innermost.Message.Contains("closed"))
                {
                    // The replaced bus still carries the consumer RmqConnector.Consume started on
                    // it (nothing starts it again), so its provider is only released in Dispose.
                    lock (_replacedServices) { _replacedServices.Add(_services); }
                    _bus = GetBus(true);
                    return _bus.Advanced;
                }
            }

            return old;
        }

        /// <summary>
        /// Reuses the current bus unless none exists or createNew asks for a rebuild.
        /// </summary>
        private IBus GetBus(bool createNew = false)
        {
            if (_bus == null || createNew)
            {
                // Each rebuild gets a new service provider. PlainTypeNameSerializer is registered
                // after AddEasyNetQ, so it is the ITypeNameSerializer the bus resolves, because
                // the last registration wins in Microsoft dependency injection.
                _services = new ServiceCollection()
                    .AddEasyNetQ(_ => CreateConnectionConfiguration())
                    .UseSystemTextJson()
                    .Services
                    .AddSingleton<ITypeNameSerializer, PlainTypeNameSerializer>()
                    .BuildServiceProvider();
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
        /// The disposed flag makes repeated calls return at once. The current provider is released
        /// first, then every replaced provider, each waited on synchronously.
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
            lock (_replacedServices) { _replacedServices.ForEach(s => s.DisposeAsync().AsTask().GetAwaiter().GetResult()); _replacedServices.Clear(); }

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
            /// Blocks until the asynchronous disposal has completed.
            /// </summary>
            public void Dispose() => _consumer.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        /// <summary>
        /// The AMQP type on the wire is the plain class name of a FenmeNexWs message, both ways, as
        /// MakeMessageProperties stamps it.
        /// </summary>
        private sealed class PlainTypeNameSerializer : ITypeNameSerializer
        {
            public string Serialize(Type type) => type.Name;

            /// <summary>
            /// The name is looked up in the FenmeNexWs namespace of the assembly holding
            /// CezihWsRequest; with throwOnError true, a name not found there throws.
            /// </summary>
            public Type Deserialize(string typeName) =>
                typeof(FenmeNexWs.CezihWsRequest).Assembly.GetType("FenmeNexWs." + typeName, true);
        }
    }
}
