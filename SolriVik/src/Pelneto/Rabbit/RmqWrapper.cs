/*
 * Wraps one EasyNetQ bus for a program that both publishes and consumes over RabbitMQ. OpenBus
 * builds the bus through GetBus, which also builds the dependency-injection container that
 * SendMessageAsync later reads its serializer from; _bus and _services are replaced together
 * whenever CheckRmqServer finds a "closed" cause. Sending declares the exchange (and, when asked,
 * a queue and binding) and then publishes, each step in its own retry loop. Consuming declares and
 * binds a queue with EnsureConsumeInfrastructureAsync, then hands it to Consume. RmqTypeNames maps
 * the AMQP type header of incoming messages back to a class of this assembly.
 */
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.Log;
using SolriVik.StartUp;
using EasyNetQ;
using EasyNetQ.Consumer;
using EasyNetQ.Persistent;
using EasyNetQ.Topology;
using Easy.MessageHub;
using Microsoft.Extensions.DependencyInjection;
using Pelneto.InternalMessages;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.FailureHandling;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Pelneto.Rabbit
{
    /// <summary>
    /// Holds one EasyNetQ bus, declares exchanges and queues, publishes with retries, and rebuilds
    /// the bus when a failure's innermost exception mentions "closed". SolriVik's copy of the
    /// wrapper (the TelriVia one is its template), on EasyNetQ 8.
    /// </summary>
    public class RmqWrapper : IRmqWrapper, IDisposable
    {
        /// <summary>
        /// Built by GetBus together with _bus; SendMessageAsync resolves ISerializer from it, so it
        /// must always belong to the current bus.
        /// </summary>
        private ServiceProvider _services;
        /// <summary>
        /// Null until OpenBus runs; IsConnected, Consume and the declare and send methods all read
        /// it, so OpenBus must come first.
        /// </summary>
        private IBus _bus;
        private bool _disposed;

        private readonly IRabbitConnectionParams _rmqConnectionParams;
        private readonly IRmqConventions _rmqConventions;
        private readonly ILogger _logger;
        private readonly IBrasaVelContext _context;
        private readonly IAlmReportFileHandler _almReporter;
        /// <summary>
        /// Taken from the context once; the declare and publish loops check it, and cancelling it
        /// ends them with a CancellationRequested failure.
        /// </summary>
        private readonly CancellationToken _ct;
        private readonly IMessageHub _messageHub;

        private readonly Func<object, X509Certificate, X509Chain, SslPolicyErrors, bool>
            _remoteCertificateValidator;

        /// <summary>
        /// Reads only the producer connection's state at this moment; it neither waits nor
        /// reconnects.
        /// </summary>
        public bool IsConnected => _bus.Advanced.GetConnectionStatus(PersistentConnectionType.Producer).State == PersistentConnectionState.Connected;

        /// <summary>
        /// Blocks the calling thread until EasyNetQ has started the consumer; disposing the
        /// returned handle stops it.
        /// </summary>
        public IDisposable Consume(Queue queue, Action<IHandlerRegistration> addHandlers)
        {
            var consumer = _bus.Advanced.ConsumeAsync(queue, addHandlers).GetAwaiter().GetResult();
            return new ConsumerHandle(consumer);
        }

        /// <summary>
        /// Only stores dependencies; no connection is made until OpenBus.
        /// </summary>
        public RmqWrapper(IBrasaVelContext context,
            IRmqConventions rmqConventions,
            Func<object, X509Certificate, X509Chain, SslPolicyErrors, bool> remoteCertificateValidator,
            IMessageHub messageHub)
        {
            _context = context;
            _rmqConnectionParams = _context.RmqConnectionParams;
            _almReporter = _context.AlmReporter;
            _rmqConventions = rmqConventions;
            _remoteCertificateValidator = remoteCertificateValidator;
            _messageHub = messageHub;
            _logger = context.Logger;
            _ct = context.MainCancellationToken;
        }

        /// <summary>
        /// Given to AddEasyNetQ as a factory, so it runs on each bus build and reads the connection
        /// parameters as they are then. One host is configured; with TLS on, the name checked
        /// against the server certificate is the same RmqServer value used to connect.
        /// </summary>
        private ConnectionConfiguration CreateConnectionConfiguration()
        {
            var config = new ConnectionConfiguration
            {
                Port = _rmqConnectionParams.RmqPort,
                VirtualHost = _rmqConnectionParams.RmqVHost,
                UserName = _rmqConnectionParams.RmqUserName,
                Password = _rmqConnectionParams.RmqPassword,
                Product = _rmqConventions.ProductName,
                RequestedHeartbeat = _rmqConventions.RequestedHeartBeat,
                PrefetchCount = _rmqConventions.PrefetchCount,
                PublisherConfirms = _rmqConventions.PublisherConfirms,
                PersistentMessages = _rmqConventions.PersistentMessages,
                Platform = _context.StationId
            };

            var clusterNode = new HostConfiguration(_rmqConnectionParams.RmqServer, _rmqConnectionParams.RmqPort);
            clusterNode.Ssl.Enabled = _rmqConnectionParams.RmqTlsEnabled;
            clusterNode.Ssl.ServerName = _rmqConnectionParams.RmqServer;
            clusterNode.Ssl.CertPath = _rmqConnectionParams.RmqCertPath;
            clusterNode.Ssl.CertPassphrase = _rmqConnectionParams.RmqCertPassphrase;
            // The server certificate is judged by the validator passed to the constructor, reached
            // through RemoteCertificateValidation.
            clusterNode.Ssl.CertificateValidationCallback += RemoteCertificateValidation;

            config.Hosts = new[] { clusterNode };
            return config;
        }

        private bool RemoteCertificateValidation(object sender, X509Certificate certificate, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            return _remoteCertificateValidator(sender, certificate, chain, sslPolicyErrors);
        }

        /// <summary>
        /// Returns Ok once PublishAsync completes. With retryCount 3 the publish is tried up to
        /// four times: the counter is tested before it drops, so failures see 3, 2, 1 and 0 and the
        /// fourth returns RetryCount. Each retry follows at once, after CheckRmqServer may have
        /// rebuilt the bus.
        /// </summary>
        public async Task<Result> SendMessageAsync<T>(T mesage,
            string exchangeName,
            string routingKey,
            int expirationTimeout = 0,
            int retryCount = 3,
            bool exchangeDurable = false,
            string queueName = "",
            int perQueueTtl = 0,
            bool queueDurable = false,
            bool queueAutoDelete = false) where T : class
        {
            mesage.CheckNotNull(nameof(mesage));
            // The Type header is the runtime class name, while the body is serialized as T; the
            // two agree when T is the concrete class.
            var messageType = mesage.GetType().Name;
            var messageProperties = MakeMessageProperties(messageType, expirationTimeout);

            string op = $"RmqWrapper.SendMessageAsync<{messageType}> exchangeName={exchangeName} routingKey={routingKey}";
            if (_ct.IsCancellationRequested)
                return Result.Fail("CancellationRequested");

            Exchange exchange;
            try
            {
                // Declaring has its own retry loop; only its final failure reaches this point.
                var resultPI = await EnsurePublishInfrastructureAsync(exchangeName, exchangeDurable, routingKey, queueName,
                        perQueueTtl, queueDurable, queueAutoDelete).ConfigureAwait(false);
                if (resultPI.Failure)
                {
                    string errmsg = $"{op}: Error={resultPI.Error}";
                    _logger.LogError(errmsg);
                    return Result.Fail(errmsg);
                }
                exchange = resultPI.Value;
            }
            catch (Exception e)
            {
                _almReporter.WriteAlmReport(e, AlmCategory.RabbitMq, "", "", "", default, null, AlmReportEnum.Error);
                _logger.LogException(op, e);
                return Result.Fail(op);
            }
            _logger.LogDebug($"{op}: rmq infrastructure OK");

            while (true)
            {
                try
                {
                    if (_ct.IsCancellationRequested)
                        return Result.Fail("CancellationRequested");
                    // The serializer is resolved on each attempt, so a retry after a bus rebuild
                    // uses the new container; the serialized buffer is released once the publish
                    // returns.
                    using (var serializedMessage = _services.GetRequiredService<ISerializer>().MessageToBytes(typeof(T), mesage))
                    {
                        _logger.LogDebug($"{op}: start");
                        // mandatory is true, so the broker is asked to return the message when no
                        // queue is bound for routingKey.
                        await _bus.Advanced.PublishAsync(exchange, routingKey, true, messageProperties, serializedMessage.Memory, _ct).ConfigureAwait(false);
                    }
                    _logger.LogDebug($"{op}: sent");
                    break;
                }
                catch (OperationCanceledException)
                {
                    _logger.LogInfo($"{op}: CancellationRequested");
                    return Result.Fail("CancellationRequested");
                }
                catch (Exception e)
                {
                    // Post-decrement gives retryCount + 1 attempts in all; zero or a negative
                    // value allows just one.
                    if (retryCount-- < 1)
                    {
                        _almReporter.WriteAlmReport(e, AlmCategory.RabbitMq, "", "", "", default, null, AlmReportEnum.Error);
                        return Result.Fail("RetryCount");
                    }
                    if (_ct.IsCancellationRequested)
                        return Result.Fail("CancellationRequested");
                    CheckRmqServer(e);
                }
            }

            return Result.Ok();
        }

        /// <summary>
        /// Declares a topic exchange and a queue, optionally purges the queue, binds them with
        /// routingKey and returns the queue for Consume. Queues here auto-delete by default, unlike
        /// on the publish side. Retries follow the same counting as SendMessageAsync.
        /// </summary>
        public async Task<Result<Queue>> EnsureConsumeInfrastructureAsync(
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
            var infrastructure = $"exchangeName={exchangeName} queueName={queueName} routingKey={routingKey} perQueueTtl={perQueueTtl}";
            while (true)
            {
                try
                {
                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Queue>("CancellationRequested");
                    var amqp = _bus.Advanced;
                    var exchange = await amqp.ExchangeDeclareAsync(exchangeName, "topic", exchangeDurable, cancellationToken: _ct).ConfigureAwait(false);
                    var queue = await DeclareQueueAsync(amqp, queueName, perQueueTtl, queueDurable, queueAutoDelete).ConfigureAwait(false);
                    // Purge comes before bind, so it clears only what was already in the queue at
                    // that point.
                    if (purge)
                        await amqp.QueuePurgeAsync(queueName, _ct).ConfigureAwait(false);
                    await amqp.BindAsync(exchange, queue, routingKey, _ct).ConfigureAwait(false);
                    return Result.Ok(queue);
                }
                catch (OperationCanceledException)
                {
                    _logger.LogInfo("EnsureConsumeInfrastructureAsync: CancellationRequested");
                    return Result.Fail<Queue>("CancellationRequested");
                }
                catch (Exception e)
                {
                    _almReporter.WriteAlmReport(e, AlmCategory.RabbitMq, "", "", "", default, null, AlmReportEnum.Error);
                    _logger.LogException(infrastructure, e);
                    if (retryCount-- < 1)
                        return Result.Fail<Queue>("RetryCount");
                    // Only the top-level message is tested, and only after the count check, so a
                    // last failing attempt reports RetryCount even when interrupted;
                    // CheckRmqServer looks at the innermost exception instead.
                    if (e.Message.Contains("interrupted"))
                        return Result.Fail<Queue>(e.Message);
                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Queue>("CancellationRequested");
                    CheckRmqServer(e);
                }
            }
        }

        /// <summary>
        /// Call exactly once, before any send or consume.
        /// </summary>
        public void OpenBus()
        {
            GetBus();
        }

        /// <summary>
        /// Each Connected event of the bus is relayed to the message hub as RmqConnected, so other
        /// parts can react without holding the bus.
        /// </summary>
        private void RmqConnected(object sender, ConnectedEventArgs e)
        {
            _logger.LogInfo("RmqWrapper.RmqConnected");
            _messageHub.Publish(new RmqConnected());
        }

        /// <summary>
        /// Only logs host, port and, when given, the reason; nothing is published to the hub.
        /// </summary>
        private void RmqDisconnected(object sender, DisconnectedEventArgs e)
        {
            var message = $"{e.Hostname}:{e.Port}";
            if (!string.IsNullOrWhiteSpace(e.Reason))
                message = $"{message} {e.Reason}";
            _logger.LogInfo($"RmqWrapper.RmqDisconnected: {message}");
        }

        /// <summary>
        /// Type carries the CLR class name, which the receiver uses to pick a handler.
        /// </summary>
        private MessageProperties MakeMessageProperties(string messageType, int expirationTimeout = 0)
        {
            // Timestamp holds .NET ticks of UTC now, not Unix seconds. An expirationTimeout of
            // 5000 gives a 5 s per-message expiry; 0 or less sets none.
            return new MessageProperties
            {
                Type = messageType,
                DeliveryMode = 1,
                // DeliveryMode: 2=Persistent, 1=NotPersistent
                AppId = _rmqConventions.ProductName,
                Timestamp = DateTime.UtcNow.Ticks,
                Expiration = expirationTimeout > 0 ? TimeSpan.FromMilliseconds(expirationTimeout) : null
            };
        }

        /// <summary>
        /// Waits, up to cancellationToken, for the producer connection and then reads IsConnected;
        /// any exception becomes a failure carrying its message, so this method does not throw.
        /// </summary>
        public async Task<Result> CheckHealthAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await _bus.Advanced.EnsureConnectedAsync(PersistentConnectionType.Producer, cancellationToken).ConfigureAwait(false);
                return !IsConnected
                    ? Result.Fail("Cannot connect to the RabbitMQ.")
                    : Result.Ok();
            }
            catch (Exception e)
            {
                return Result.Fail($"Cannot connect to the RabbitMQ. {e.Message}");
            }
        }

        /// <summary>
        /// Returns the exchange SendMessageAsync publishes to. Its retry rules match
        /// EnsureConsumeInfrastructureAsync: up to four attempts, a top-level "interrupted" message
        /// ends the loop at once, and CheckRmqServer runs before each retry.
        /// </summary>
        private async Task<Result<Exchange>> EnsurePublishInfrastructureAsync(
            string exchangeName,
            bool exchangeDurable = false,
            string routingKey = "",
            string queueName = "",
            int perQueueTtl = 0,
            bool queueDurable = false,
            bool queueAutoDelete = false)
        {
            int retryCount = 3;
            var infrastructure = $"exchangeName={exchangeName} queueName={queueName} routingKey={routingKey} perQueueTtl={perQueueTtl}";
            while (true)
            {
                try
                {
                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Exchange>("CancellationRequested");
                    var amqp = _bus.Advanced;
                    var exchange = await amqp.ExchangeDeclareAsync(exchangeName, "topic", exchangeDurable, cancellationToken: _ct).ConfigureAwait(false);

                    // The queue and binding are declared only when both queueName and routingKey
                    // are given, so a send with no consumer yet still reaches a queue.
                    if (!string.IsNullOrWhiteSpace(queueName) && !string.IsNullOrWhiteSpace(routingKey))
                    {
                        var queue = await DeclareQueueAsync(amqp, queueName, perQueueTtl, queueDurable, queueAutoDelete).ConfigureAwait(false);
                        await amqp.BindAsync(exchange, queue, routingKey, _ct).ConfigureAwait(false);
                    }

                    return Result.Ok(exchange);
                }
                catch (OperationCanceledException)
                {
                    _logger.LogInfo($"EnsurePublishInfrastructureAsync {infrastructure} CancellationRequested");
                    return Result.Fail<Exchange>("CancellationRequested");
                }
                catch (Exception e)
                {
                    _almReporter.WriteAlmReport(e, AlmCategory.RabbitMq, "", "", "", default, null, AlmReportEnum.Error);
                    _logger.LogException(infrastructure, e);
                    if (retryCount-- < 1)
                        return Result.Fail<Exchange>("RetryCount");
                    if (e.Message.Contains("interrupted"))
                        return Result.Fail<Exchange>(e.Message);
                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Exchange>("CancellationRequested");
                    CheckRmqServer(e);
                }
            }
        }

        /// <summary>
        /// perQueueTtl is in seconds: 60 sets a 60 s message TTL on the queue; 0 or less sets none.
        /// Durable and auto-delete are always set explicitly.
        /// </summary>
        private Task<Queue> DeclareQueueAsync(IAdvancedBus amqp, string queueName, int perQueueTtl, bool queueDurable, bool queueAutoDelete)
        {
            return amqp.QueueDeclareAsync(queueName, c =>
            {
                if (perQueueTtl > 0)
                    c.WithMessageTtl(TimeSpan.FromSeconds(perQueueTtl));
                c.AsDurable(queueDurable);
                c.AsAutoDelete(queueAutoDelete);
            }, _ct);
        }

        /// <summary>
        /// Rebuilds the bus only when e has at least one inner exception and the innermost one's
        /// message contains "closed" (case-sensitive). A lone exception saying "closed" does not
        /// trigger it; a chain A, B, C where C says "connection closed" does.
        /// </summary>
        private void CheckRmqServer(Exception e)
        {
            var innerException = e;
            while (innerException.InnerException != null)
                innerException = innerException.InnerException;
            if (innerException != e && innerException.Message.Contains("closed"))
                GetBus(true);
        }

        /// <summary>
        /// Reuses the existing bus unless createNew is set. The AMQP type of a message is its
        /// class name (RmqTypeNames).
        /// </summary>
        private IBus GetBus(bool createNew = false)
        {
            // The new container and bus are stored before the old container is disposed below.
            if (_bus == null || createNew)
            {
                var old = _services;
                var services = new ServiceCollection();
                services.AddEasyNetQ(_ => CreateConnectionConfiguration());
                // Registered after AddEasyNetQ so this ITypeNameSerializer is the one resolved,
                // since the last registration wins in Microsoft DI.
                services.AddSingleton<ITypeNameSerializer, RmqTypeNames>();
                _services = services.BuildServiceProvider();
                _bus = _services.GetRequiredService<IBus>();
                // Handlers are attached to each new bus as it is built.
                _bus.Advanced.Disconnected += RmqDisconnected;
                _bus.Advanced.Connected += RmqConnected;
                old?.GuardedDispose();
            }
            return _bus;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once; a second call stops at the _disposed check. Clearing _bus leaves the wrapper
        /// with no reference to the disposed container's bus.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _services?.GuardedDispose();
            _services = null;
            _bus = null;
            _disposed = true;

            _logger.LogInfo($"RmqWrapper.Dispose finished");
        }

        /// <summary>
        /// Disposing stops the consumer without waiting for it: the dispatcher stops consuming from
        /// inside a delivery (Quit), and EasyNetQ's consumer waits for its deliveries to end.
        /// </summary>
        private sealed class ConsumerHandle : IDisposable
        {
            private readonly IAsyncDisposable _consumer;
            public ConsumerHandle(IAsyncDisposable consumer) => _consumer = consumer;
            /// <summary>
            /// Starts DisposeAsync on the thread pool and returns at once; the task is not awaited.
            /// </summary>
            public void Dispose() => Task.Run(() => _consumer.DisposeAsync().AsTask());
        }
    } //~RmqWrapper

    /// <summary>
    /// The AMQP type of a message is its class name, as the office software sends and reads it; an
    /// incoming name is looked up among this program's message classes.
    /// </summary>
    public sealed class RmqTypeNames : ITypeNameSerializer
    {
        /// <summary>
        /// Static, so shared by every instance: each name is searched for once and then served from
        /// here.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> Types = new ConcurrentDictionary<string, Type>();

        /// <summary>
        /// Only the short class name is sent, with no namespace or assembly.
        /// </summary>
        public string Serialize(Type type) => type.Name;

        public Type Deserialize(string typeName)
        {
            // Takes the first public class of this assembly with that short name; when none
            // matches, the factory throws, nothing is stored, and the same name is searched again
            // next time.
            return Types.GetOrAdd(typeName, n =>
                typeof(RmqTypeNames).Assembly.GetTypes().FirstOrDefault(t => t.IsClass && t.IsPublic && t.Name == n)
                ?? throw new EasyNetQException($"Unknown message type {n}"));
        }
    }
}
