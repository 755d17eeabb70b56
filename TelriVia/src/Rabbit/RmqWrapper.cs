/*
 * Wraps an EasyNetQ bus: it opens the bus, declares topic exchanges, queues and bindings,
 * publishes JSON-serialized messages and starts consumers. The publish and declare methods share
 * one pattern: they check the main cancellation token between steps, retry a bounded number of
 * times, and hand each failure to CheckRmqServer, which swaps in a freshly built bus when the
 * innermost error mentions "closed". OpenBus must run first, because every other member reads
 * _bus. Failures come back as Result values carrying short texts such as "CancellationRequested"
 * or "RetryCount", not as exceptions.
 */
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.Log;
using Pelneto.JaldenoClient.StartUp;
using EasyNetQ;
using EasyNetQ.Consumer;
using EasyNetQ.Topology;
using Easy.MessageHub;
using Pelneto.InternalMessages;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.FailureHandling;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using EasyNetQ.Persistent;
using Microsoft.Extensions.DependencyInjection;

namespace Pelneto.Rabbit
{
    public class RmqWrapper : IRmqWrapper, IDisposable
    {
        /// <summary>
        /// Current bus. It is null until OpenBus, replaced by CheckRmqServer and set back to null
        /// by Dispose; the retry loops keep a local copy of its Advanced bus.
        /// </summary>
        private IBus _bus;
        /// <summary>
        /// Container that owns _bus; disposing it releases the bus, so it is kept alongside the bus
        /// and replaced together with it.
        /// </summary>
        private ServiceProvider _busProvider;
        /// <summary>
        /// Containers of buses replaced by CheckRmqServer, kept alive until Dispose releases them;
        /// every access takes a lock on the list.
        /// </summary>
        private readonly List<ServiceProvider> _replacedBusProviders = new List<ServiceProvider>();
        private bool _disposed;

        private readonly IRabbitConnectionParams _rmqConnectionParams;
        private readonly IRmqConventions _rmqConventions;
        private readonly ILogger _logger;
        private readonly ICytaviaJaldenoContext _context;
        private readonly IAlmReportFileHandler _almReporter;
        /// <summary>
        /// Main cancellation token from the context. It is checked before each step and passed to
        /// each EasyNetQ call, so cancelling it ends every retry loop with "CancellationRequested".
        /// </summary>
        private readonly CancellationToken _ct;
        private readonly IMessageHub _messageHub;

        private readonly Func<object, X509Certificate, X509Chain, SslPolicyErrors, bool>
            _remoteCertificateValidator;

        /// <summary>
        /// Reports only the producer connection state; OpenBus must have run first, because _bus is
        /// null until then.
        /// </summary>
        public bool IsConnected => _bus.Advanced.GetConnectionStatus(PersistentConnectionType.Producer).State == PersistentConnectionState.Connected;

        /// <summary>
        /// Blocks the calling thread until EasyNetQ has started the consumer, so a failure to start
        /// is thrown here directly by GetResult.
        /// </summary>
        public IDisposable Consume(Queue queue, Action<IHandlerRegistration> addHandlers) => new AsyncConsumer(_bus.Advanced.ConsumeAsync(queue, addHandlers).GetAwaiter().GetResult());

        /// <summary>
        /// EasyNetQ 8 hands back an IAsyncDisposable consumer; disposing this starts its stop and
        /// returns, as EasyNetQ 7's consumer did: the dispatcher disposes it from inside a message
        /// handler (Quit), and waiting there for the handlers to finish would never end.
        /// </summary>
        private sealed class AsyncConsumer : IDisposable
        {
            private readonly IAsyncDisposable _consumer;
            public AsyncConsumer(IAsyncDisposable consumer) => _consumer = consumer;
            public void Dispose() => _consumer.DisposeAsync();
        }

        /// <summary>
        /// Only stores its dependencies; connection parameters, ALM reporter, logger and token all
        /// come from the context, and no connection is opened until OpenBus.
        /// </summary>
        public RmqWrapper(ICytaviaJaldenoContext context,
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
        /// Invoked through the AddEasyNetQ factory whenever GetBus builds a bus, so a replacement
        /// bus reads the connection parameters again. It configures a single host with optional
        /// TLS.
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
            // The TLS server name is the host name the client connects to, so the certificate is
            // checked against that same name.
            clusterNode.Ssl.ServerName = _rmqConnectionParams.RmqServer;
            clusterNode.Ssl.CertPath = _rmqConnectionParams.RmqCertPath;
            clusterNode.Ssl.CertPassphrase = _rmqConnectionParams.RmqCertPassphrase;

            var ssoptions = clusterNode.Ssl;
            // Every TLS handshake is decided by the injected validator; its boolean result is
            // returned through RemoteCertificateValidation unchanged.
            ssoptions.CertificateValidationCallback += RemoteCertificateValidation;

            config.Hosts = new[] { clusterNode };
            return config;
        }

        private bool RemoteCertificateValidation(object sender, X509Certificate certificate, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            return _remoteCertificateValidator(sender, certificate, chain, sslPolicyErrors);
        }

        /// <summary>
        /// Sends one message in two phases: EnsurePublishInfrastructureAsync declares the exchange
        /// (and the queue and binding when both names are given), then a loop publishes until it
        /// succeeds, is cancelled or runs out of retries. Ok is returned only after PublishAsync
        /// has completed.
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
            // The runtime type name goes into the Type property and the log text; a Login instance
            // gives "Login", even when T is a base type.
            var messageType = mesage.GetType().Name;
            // Built once and reused on every retry, so each attempt carries the same Timestamp and
            // expiration.
            var messageProperties = MakeMessageProperties(messageType, expirationTimeout);

            string op = $"RmqWrapper.SendMessageAsync<{messageType}> exchangeName={exchangeName} routingKey={routingKey}";
            if (_ct.IsCancellationRequested)
                return Result.Fail("CancellationRequested");

            Exchange exchange;
            try
            {
                var resultPI = await EnsurePublishInfrastructureAsync(
                        exchangeName,
                        exchangeDurable,
                        routingKey,
                        queueName,
                        perQueueTtl,
                        queueDurable,
                        queueAutoDelete)
                    .ConfigureAwait(false);
                // If the infrastructure cannot be declared, no publish is attempted; the error is
                // logged and returned with the operation text.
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
                // Catches exceptions that escape EnsurePublishInfrastructureAsync; the result
                // carries only the operation text, while the exception itself goes to the ALM
                // report and the log.
                _almReporter.WriteAlmReport(e, AlmCategory.RabbitMq, "", "", "", default, null, AlmReportEnum.Error);
                _logger.LogException(op, e);
                return Result.Fail(op);
            }
            _logger.LogDebug($"{op}: rmq infrastructure OK");

            if (_ct.IsCancellationRequested)
                return Result.Fail("CancellationRequested");

            // Held in a local so that CheckRmqServer can switch later attempts to a replacement
            // bus.
            IAdvancedBus amqp = _bus.Advanced;
            while (true)
            {
                try
                {
                    if (_ct.IsCancellationRequested)
                        return Result.Fail("CancellationRequested");
                    // The body is serialized with the declared type T on each attempt, using a
                    // JsonSerializer built the same way as the one GetBus registers.
                    var serializedMessage = new JsonSerializer(null).MessageToBytes(typeof(T), mesage);
                    _logger.LogDebug($"{op}: start");
                    // The third argument sets the mandatory flag, and the token lets a
                    // cancellation interrupt the publish itself.
                    await amqp.PublishAsync(exchange, routingKey, true, messageProperties, serializedMessage.Memory, _ct);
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
                    // The check happens before the decrement, so the default retryCount of 3
                    // allows four attempts: it fails at 3, 2, 1 and returns "RetryCount" when the
                    // fourth failure finds 0.
                    if (retryCount-- < 1)
                    {
                        _almReporter.WriteAlmReport(e, AlmCategory.RabbitMq, "", "", "", default, null, AlmReportEnum.Error);
                        return Result.Fail("RetryCount");
                    }
                    if (_ct.IsCancellationRequested)
                        return Result.Fail("CancellationRequested");
                    // The next attempt follows immediately, without any delay, on the same bus or
                    // on the replacement returned by CheckRmqServer.
                    amqp = CheckRmqServer(e, amqp);
                    continue;
                }
            }

            return Result.Ok();
        }

        /// <summary>
        /// Declares a topic exchange and a queue, optionally purges the queue, binds the two with
        /// routingKey and returns the queue for Consume. The fixed retryCount of 3 allows up to
        /// four attempts, and the exchange and queue are declared again on each one.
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
            Queue queue;

            int retryCount = 3;
            IAdvancedBus amqp = _bus.Advanced;

            var infrastructure = $"exchangeName={exchangeName} queueName={queueName} routingKey={routingKey} perQueueTtl={perQueueTtl}";
            while (true)
            {
                try
                {
                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Queue>("CancellationRequested");
                    var exchange = await amqp.ExchangeDeclareAsync(exchangeName, "topic", exchangeDurable, cancellationToken: _ct).ConfigureAwait(false);
                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Queue>("CancellationRequested");
                    // perQueueTtl is in seconds, unlike the millisecond expirationTimeout of
                    // SendMessageAsync: 30 sets a 30-second message TTL on the queue, while 0 or a
                    // negative value sets none.
                    if (perQueueTtl > 0)
                    {
                        var messageTtl = TimeSpan.FromSeconds(perQueueTtl);
                        queue = await amqp
                            .QueueDeclareAsync(queueName, c =>
                            {
                                c.WithMessageTtl(messageTtl);
                                c.AsDurable(queueDurable);
                                c.AsAutoDelete(queueAutoDelete);
                            }, _ct).ConfigureAwait(false);
                    }
                    else
                    {
                        queue = await amqp
                            .QueueDeclareAsync(queueName, c =>
                            {
                                c.AsDurable(queueDurable);
                                c.AsAutoDelete(queueAutoDelete);
                            }, _ct).ConfigureAwait(false);
                    }

                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Queue>("CancellationRequested");

                    // The purge runs after the declare and before the bind, so any messages left
                    // in an existing queue are dropped before the binding is made.
                    if (purge)
                        await amqp
                            .QueuePurgeAsync(queueName, _ct)
                            .ConfigureAwait(false);
                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Queue>("CancellationRequested");

                    await amqp.BindAsync(exchange, queue, routingKey, _ct).ConfigureAwait(false);
                    return Result.Ok(queue);
                }
                catch (OperationCanceledException)
                {
                    _logger.LogInfo("EnsureConsumeInfrastructureAsync: CancellationRequested");
                    return Result.Fail<Queue>("CancellationRequested");
                }
                catch (AggregateException e)
                {
                    // An AggregateException is reported to ALM on every attempt, but it is logged
                    // only when an inner exception mentions "interrupted" or the retries run out.
                    _almReporter.WriteAlmReport(e, AlmCategory.RabbitMq, "", "", "", default, null, AlmReportEnum.Error);
                    // Any inner exception whose message contains "interrupted" stops the work at
                    // once without a retry, and its message becomes the error.
                    foreach (var innerException in e.InnerExceptions)
                        if (innerException.Message.Contains("interrupted"))
                        {
                            _logger.LogException(infrastructure, innerException);
                            return Result.Fail<Queue>(innerException.Message);
                        }

                    if (retryCount-- < 1)
                    {
                        _logger.LogException(infrastructure, e);
                        return Result.Fail<Queue>("RetryCount");
                    }
                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Queue>("CancellationRequested");
                    amqp = CheckRmqServer(e, amqp);
                    continue;
                }
                catch (Exception e)
                {
                    // Other exceptions are reported and logged on every attempt. The retry count
                    // is checked before the "interrupted" test, so a last attempt that fails
                    // returns "RetryCount" even when the message says "interrupted".
                    _almReporter.WriteAlmReport(e, AlmCategory.RabbitMq, "", "", "", default, null, AlmReportEnum.Error);
                    _logger.LogException(infrastructure, e);
                    if (retryCount-- < 1)
                        return Result.Fail<Queue>("RetryCount");
                    if (e.Message.Contains("interrupted"))
                        return Result.Fail<Queue>(e.Message);
                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Queue>("CancellationRequested");
                    amqp = CheckRmqServer(e, amqp);
                    continue;
                }
            }
        }

        /// <summary>
        /// Builds the bus only when _bus is null, so calling this again keeps the same bus but
        /// subscribes both handlers a second time. Buses that CheckRmqServer creates later are not
        /// subscribed here.
        /// </summary>
        public void OpenBus()
        {
            _bus = GetBus();
            var amqp = _bus.Advanced;
            amqp.Disconnected += RmqDisconnected;
            amqp.Connected += RmqConnected;
        }

        private void RmqConnected(object sender, ConnectedEventArgs e)
        {
            _logger.LogInfo("RmqWrapper.RmqConnected");
            // Each connect of the subscribed bus is published on the message hub as an
            // RmqConnected message; a disconnect is only logged.
            _messageHub.Publish(new RmqConnected());
        }

        private void RmqDisconnected(object sender, DisconnectedEventArgs e)
        {
            // Host "rmq1", port 5671 and reason "timeout" give "rmq1:5671 timeout"; a blank reason
            // leaves only "rmq1:5671".
            var message = $"{e.Hostname}:{e.Port}";
            if (!string.IsNullOrWhiteSpace(e.Reason))
                message = $"{message} {e.Reason}";
            _logger.LogInfo($"RmqWrapper.RmqDisconnected: {message}");
        }

        private MessageProperties MakeMessageProperties(string messageType, int expirationTimeout = 0)
        {
            var messageProperties = new MessageProperties
            {
                Expiration = expirationTimeout > 0 ? TimeSpan.FromMilliseconds(expirationTimeout) : (TimeSpan?)null,
                Type = messageType,
                DeliveryMode = 1,
                // DeliveryMode: 2=Persistent, 1=NotPersistent
                AppId = _rmqConventions.ProductName,
                Timestamp = DateTime.UtcNow.Ticks
            };
            return messageProperties;
        }

        /// <summary>
        /// Waits for the producer connection and then reads IsConnected again; any exception,
        /// including a cancellation, becomes a Fail result carrying the exception message, and the
        /// connection is left open.
        /// </summary>
        public async Task<Result> CheckHealthAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await _bus.Advanced.EnsureConnectedAsync(PersistentConnectionType.Producer, cancellationToken);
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
        /// Always declares the exchange, but declares and binds a queue only when both queueName
        /// and routingKey are non-blank; with the default empty queueName it returns the exchange
        /// alone. It retries the same way as EnsureConsumeInfrastructureAsync, up to four attempts.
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
            IAdvancedBus amqp = _bus.Advanced;

            var infrastructure = $"exchangeName={exchangeName} queueName={queueName} routingKey={routingKey} perQueueTtl={perQueueTtl}";
            while (true)
            {
                try
                {
                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Exchange>("CancellationRequested");
                    var exchange =
                        await amqp.ExchangeDeclareAsync(exchangeName, "topic", exchangeDurable, cancellationToken: _ct)
                            .ConfigureAwait(false);

                    if (!string.IsNullOrWhiteSpace(queueName) && !string.IsNullOrWhiteSpace(routingKey))
                    {
                        if (_ct.IsCancellationRequested)
                            return Result.Fail<Exchange>("CancellationRequested");
                        Queue queue;
                        if (perQueueTtl > 0)
                        {
                            var messageTtl = TimeSpan.FromSeconds(perQueueTtl);
                            queue = await amqp
                                .QueueDeclareAsync(queueName, c =>
                                {
                                    c.WithMessageTtl(messageTtl);
                                    c.AsDurable(queueDurable);
                                    c.AsAutoDelete(queueAutoDelete);
                                }, _ct).ConfigureAwait(false);
                        }
                        else
                        {
                            queue = await amqp
                                .QueueDeclareAsync(queueName, c =>
                                {
                                    c.AsDurable(queueDurable);
                                    c.AsAutoDelete(queueAutoDelete);
                                }, _ct).ConfigureAwait(false);
                        }

                        if (_ct.IsCancellationRequested)
                            return Result.Fail<Exchange>("CancellationRequested");

                        await amqp.BindAsync(exchange, queue, routingKey, _ct).ConfigureAwait(false);
                    }

                    return Result.Ok(exchange);
                }
                catch (OperationCanceledException)
                {
                    _logger.LogInfo("EnsurePublishInfrastructureAsync " +
                                                  $"{infrastructure} CancellationRequested");
                    return Result.Fail<Exchange>("CancellationRequested");
                }
                catch (Exception e)
                {
                    _almReporter.WriteAlmReport(e, AlmCategory.RabbitMq, "", "", "", default, null, AlmReportEnum.Error);
                    _logger.LogException(infrastructure, e);
                    // This follows the same order as the consume path: the retries are counted
                    // before the "interrupted" check, and a cancellation is checked before the bus
                    // is swapped.
                    if (retryCount-- < 1)
                        return Result.Fail<Exchange>("RetryCount");
                    if (e.Message.Contains("interrupted"))
                        return Result.Fail<Exchange>(e.Message);
                    if (_ct.IsCancellationRequested)
                        return Result.Fail<Exchange>("CancellationRequested");

                    amqp = CheckRmqServer(e, amqp);
                    continue;
                }
            }
        }

        /// <summary>
        /// Only the innermost exception decides what happens: for a chain A → B → C, only C's
        /// message is tested. When it contains "closed", the bus is rebuilt; otherwise, including
        /// when there is no inner exception, the old bus is returned for the next attempt.
        /// </summary>
        private IAdvancedBus CheckRmqServer(Exception e, IAdvancedBus old)
        {
            if (e.InnerException != null)
            {
                var innerException = e.InnerException;
                while (innerException.InnerException != null)
                    innerException = innerException.InnerException;
                if (innerException.Message.Contains("closed"))
                {
                    // The previous bus keeps its consumer and its Connected and Disconnected
                    // handlers: its own recovery makes CallCentre consume again on the new bus.
                    // Its provider is released in Dispose.
                    lock (_replacedBusProviders) { _replacedBusProviders.Add(_busProvider); }
                    // This overwrites the shared _bus and _busProvider, so every later call on
                    // this wrapper uses the new bus, and not only the loop that asked for it.
                    _bus = GetBus(true);
                    return _bus.Advanced;
                }
            }

            return old;
        }

        /// <summary>
        /// Each build creates its own DI container with EasyNetQ and a JsonSerializer registered as
        /// ISerializer, then resolves the bus from it; unless createNew is set, an existing bus is
        /// returned unchanged.
        /// </summary>
        private IBus GetBus(bool createNew = false)
        {
            if (_bus == null || createNew)
            {
                var services = new ServiceCollection();
                services.AddEasyNetQ(_ => CreateConnectionConfiguration());
                services.AddSingleton<ISerializer>(new JsonSerializer(null));
                _busProvider = services.BuildServiceProvider();
                _bus = _busProvider.GetRequiredService<IBus>();
            }
            return _bus;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so each container is disposed only once.
            if (_disposed)
                return;

            if (_bus != null)
            {
                _busProvider.GuardedDispose();
                // After this, every member that reads _bus throws, so the wrapper cannot be
                // reopened except through OpenBus.
                _bus = null;
            }
            // The replaced containers are released here and the list is emptied, which ends the
            // buses CheckRmqServer kept alive.
            lock (_replacedBusProviders) { _replacedBusProviders.ForEach(p => p.DisposeAsync()); _replacedBusProviders.Clear(); }

            _disposed = true;

            _logger.LogInfo($"RmqWrapper.Dispose finished");
        }
    } //~RmqWrapper
}
