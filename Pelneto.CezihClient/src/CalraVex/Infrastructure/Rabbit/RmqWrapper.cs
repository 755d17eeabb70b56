/*
 * Wraps one EasyNetQ bus behind blocking calls that return Result values instead of throwing.
 * OpenBus must run first, because SendMessage, EnsureConsumeInfrastructure, Consume and
 * CheckHealthAsync all read _bus.Advanced. Publishing first declares the topic exchange, and
 * optionally a bound queue, through EnsurePublishInfrastructure, then publishes; consumers declare
 * and bind a queue with EnsureConsumeInfrastructure and pass it to Consume. Each retry loop hands
 * its exception to CheckRmqServer, which may rebuild the bus and replace the shared _bus field, so
 * later calls use the new connection. The context's main cancellation token is checked between
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using CalraVex.Infrastructure.Rabbit.MessagePart;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using EasyNetQ;
using EasyNetQ.Consumer;
using EasyNetQ.Topology;
using EasyNetQ.Persistent;
using Microsoft.Extensions.DependencyInjection;
using CezihClient;

namespace CalraVex.Infrastructure.Rabbit
{
	public class RmqWrapper : IRmqWrapper
	{
	private readonly IFenmeNexContext _context;
	private readonly ILogger _logger;
	private readonly IRmqConventions _rmqConventions;
	/// <summary>
	/// Optional override of server, port and virtual host; when it is null,
	/// CreateConnectionConfiguration takes them from the context's connection parameters. User name
	/// and password come from the context either way.
	/// </summary>
	private readonly AppConfigPart _rabbitConfig;
	private readonly CancellationToken _ct;
	/// <summary>
	/// Decides every server certificate check; RemoteCertificateValidation only forwards to it.
	/// </summary>
	private readonly Func<object, X509Certificate, X509Chain, SslPolicyErrors, bool> _remoteCertificateValidator;
	private readonly string _rmqWrapperName;
	/// <summary>
	/// Built lazily by GetBus and replaced by CheckRmqServer after a closed connection;
	/// _busServices is the service provider that created it.
	/// </summary>
	private EasyNetQ.IBus _bus;
	private ServiceProvider _busServices;
	/// <summary>
	/// Only stores dependencies; no connection is made until OpenBus. A blank rmqWrapperName falls
	/// back to "RmqWrapper", which prefixes log lines and some error texts.
	/// </summary>
	public RmqWrapper(IFenmeNexContext context, IRmqConventions rmqConventions,
	  Func<object, X509Certificate, X509Chain, SslPolicyErrors, bool> remoteCertificateValidator,
	  AppConfigPart rabbitConfig = null, string rmqWrapperName = "")
	{
	  _context = context;
	  _rmqConventions = rmqConventions;
	  _logger = context.Logger;
	  _rabbitConfig = rabbitConfig;
	  _rmqWrapperName = string.IsNullOrWhiteSpace(rmqWrapperName) ? nameof(RmqWrapper) : rmqWrapperName;

	  _remoteCertificateValidator = remoteCertificateValidator;
	  _ct = context.MainCancellationToken;
	}

	/// <summary>
	/// Builds a fresh configuration on each call, so every bus gets its own HostConfiguration and
	/// the validation callback is attached once per bus. The two branches differ only in host, port
	/// and virtual host.
	/// </summary>
	private ConnectionConfiguration CreateConnectionConfiguration()
	{
	  ConnectionConfiguration connConf;
	  HostConfiguration hostConf;

	  if (_rabbitConfig == null)
	  {
		connConf = new ConnectionConfiguration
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

		hostConf = new HostConfiguration(_context.RmqConnectionParams.RmqServer, _context.RmqConnectionParams.RmqPort);
		hostConf.Ssl.ServerName = _context.RmqConnectionParams.RmqServer;
	  }
	  else
	  {
		// The int port is cast to ushort with no range check, so a value such as 70000 wraps to
		// 4464.
		connConf = new ConnectionConfiguration
		{
		  Port = (ushort)_rabbitConfig.Port,
		  VirtualHost = _rabbitConfig.VHost,
		  UserName = _context.RmqConnectionParams.RmqUserName,
		  Password = _context.RmqConnectionParams.RmqPassword,
		  Product = _rmqConventions.ProductName,
		  RequestedHeartbeat = _rmqConventions.RequestedHeartBeat,
		  PrefetchCount = _rmqConventions.PrefetchCount,
		  PublisherConfirms = _rmqConventions.PublisherConfirms,
		  PersistentMessages = _rmqConventions.PersistentMessages,
		  Platform = _rmqConventions.StationId
		};

		hostConf = new HostConfiguration(_rabbitConfig.Server, (ushort)_rabbitConfig.Port);
		hostConf.Ssl.ServerName = _rabbitConfig.Server;
	  }

	  // These TLS settings apply to both branches and are assigned after them; the server name
	  // follows the host chosen above.
	  hostConf.Ssl.Enabled = _context.RmqConnectionParams.RmqTlsEnabled;
	  hostConf.Ssl.ServerName = hostConf.Host;
	  hostConf.Ssl.CertPath = _context.RmqConnectionParams.RmqCertPath;
	  hostConf.Ssl.CertPassphrase = _context.RmqConnectionParams.RmqCertPassphrase;
	  // Every certificate check goes to the injected validator; whether TLS is used at all depends
	  // on RmqTlsEnabled above.
	  hostConf.Ssl.CertificateValidationCallback += RemoteCertificateValidation;

	  // A single host, so EasyNetQ has no other host to switch to.
	  connConf.Hosts = new List<HostConfiguration> { hostConf };

	  return connConf;
	}

	private bool RemoteCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
	  return _remoteCertificateValidator(sender, certificate, chain, sslPolicyErrors);
	}

	/// <summary>
	/// Declares the publish infrastructure, then publishes with the mandatory flag set, blocking
	/// until the publish completes. Calls made through IRmqWrapper use that interface's defaults,
	/// where both durable flags are true; only calls typed as RmqWrapper get the false defaults
	/// here. With the default retryCount of 3 the publish is tried up to four times, with no pause
	/// between attempts.
	/// </summary>
	public Result SendMessage<T>(T mesage, string exchangeName, string routingKey, string messageType = "", int expirationTimeout = 0, string queueName = "", int perQueueTtl = 0, int retryCount = 3,
	  bool exchangeDurable = false, bool queueDurable = false, bool queueAutoDelete = false) where T : class
	{
	  Preconditions.CheckNotNull(mesage, nameof(mesage));

	  // A blank messageType becomes the runtime class name, which is used both as the AMQP type
	  // property and in the log prefix; for example, an instance of a class named Ping gives
	  // "RmqWrapper.SendMessage<Ping>".
	  if (string.IsNullOrWhiteSpace(messageType))
	  {
		messageType = mesage.GetType().Name;
	  }

	  var messageProperties = MakeMessageProperties(messageType, expirationTimeout);

	  var at = _rmqWrapperName + ".SendMessage<" + messageType + ">";

	  if (_ct.IsCancellationRequested)
	  {
		return Result.Fail("CancellationRequested");
	  }

	  Exchange exchange;
	  try
	  {
		var ensurePublishInfrastructureResult = EnsurePublishInfrastructure(exchangeName, routingKey, queueName, perQueueTtl, exchangeDurable, queueDurable, queueAutoDelete);
		// Failures reported as a Result are returned without logging; only thrown exceptions are
		// logged below.
		if (ensurePublishInfrastructureResult.Failure)
		{
		  return Result.Fail(at + ": EnsurePublishInfrastructure queueName=" + queueName + ", exchangeName=" + exchangeName + " Error=" + ensurePublishInfrastructureResult.Error);
		}
		exchange = ensurePublishInfrastructureResult.Value;
	  }
	  catch (Exception e)
	  {
		var message = at + ": EnsurePublishInfrastructure queueName=" + queueName + ", exchangeName=" + exchangeName;
		_logger.LogException(message, e);
		return Result.Fail(message);
	  }

	  _logger.LogDebug(at + ": exchange=" + exchangeName + " routingKey=" + routingKey + " start");

	  if (_ct.IsCancellationRequested)
	  {
		return Result.Fail("CancellationRequested");
	  }

	  // Local copy of the advanced bus; CheckRmqServer may swap it for a rebuilt bus between
	  // attempts.
	  var bus = _bus.Advanced;

	  while (true)
	  {
		try
		{
		  if (_ct.IsCancellationRequested)
		  {
			return Result.Fail("CancellationRequested");
		  }
		  // The body is serialized again on each attempt using the static type T, and the using
		  // statement frees the byte buffer once the publish returns.
		  var jsonSerializer = new RmqJsonSerializer();
		  using var serializer = jsonSerializer.MessageToBytes(typeof(T), mesage);
		  bus.PublishAsync(exchange, routingKey, true, messageProperties, serializer.Memory, _ct).GetAwaiter().GetResult();
		  _logger.LogDebug(at + ": exchange=" + exchangeName + " routingKey=" + routingKey + " sent");
		  return Result.Ok();
		}
		catch (Exception e)
		{
		  // Post-decrement: with 3 the checks see 3, 2 and 1 and retry, and the fourth failure
		  // sees 0 and gives up. A retryCount of 0 or less allows only one attempt, and the caller
		  // sees "RetryCount", not the exception text.
		  if (retryCount-- < 1)
		  {
			return Result.Fail("RetryCount");

		  }
		  if (_ct.IsCancellationRequested)
		  {
			return Result.Fail("CancellationRequested");
		  }

		  bus = CheckRmqServer(e, bus);

		  continue;
		}
	  }
	}

	/// <summary>
	/// Declares the topic exchange and the queue, optionally purges the queue, binds them with
	/// routingKey and returns the queue for Consume. As with SendMessage, calls through IRmqWrapper
	/// get the interface's defaults (durable true, auto-delete false) instead of these.
	/// </summary>
	public Result<Queue> EnsureConsumeInfrastructure(string queueName, string exchangeName, string routingKey, int perQueueTtl = 0, bool purge = false,
	  bool exchangeDurable = false, bool queueDurable = false, bool queueAutoDelete = true)
	{
	  // Shared by both catch blocks, so there are at most four attempts in total.
	  int retryCount = 3;
	  var bus = _bus.Advanced;
	  while (true)
	  {
		try
		{
		  if (_ct.IsCancellationRequested)
		  {
			return Result.Fail<Queue>("CancellationRequested");
		  }

		  var exchange = bus.ExchangeDeclareAsync(exchangeName, ExchangeType.Topic, exchangeDurable, false, null, _ct).GetAwaiter().GetResult();

		  if (_ct.IsCancellationRequested)
		  {
			return Result.Fail<Queue>("CancellationRequested");
		  }

		  Queue queue;
		  // perQueueTtl is in milliseconds and sets a queue-wide message TTL, so 60000 gives one
		  // minute; zero or less declares the queue without one.
		  if (perQueueTtl > 0)
		  {
			var perQueueTtlTimeSpan = TimeSpan.FromMilliseconds(perQueueTtl);
			queue = bus.QueueDeclareAsync(queueName, c =>
			{
			  c.WithMessageTtl(perQueueTtlTimeSpan);
			  c.AsDurable(queueDurable);
			  c.AsAutoDelete(queueAutoDelete);

			}, _ct).GetAwaiter().GetResult();
		  }
		  else
		  {
			queue = bus.QueueDeclareAsync(queueName, c =>
			{
			  c.AsDurable(queueDurable);
			  c.AsAutoDelete(queueAutoDelete);
			}, _ct).GetAwaiter().GetResult();
		  }

		  if (_ct.IsCancellationRequested)
		  {
			return Result.Fail<Queue>("CancellationRequested");
		  }

		  // Purging drops messages already waiting in the queue before anything is bound or
		  // consumed.
		  if (purge)
		  {
			bus.QueuePurgeAsync(queueName, _ct).GetAwaiter().GetResult();
		  }

		  if (_ct.IsCancellationRequested)
		  {
			return Result.Fail<Queue>("CancellationRequested");
		  }

		  bus.BindAsync(exchange, queue, routingKey, _ct).GetAwaiter().GetResult();

		  return Result.Ok(queue);
		}
		catch (AggregateException ae)
		{
		  // A failure whose inner message contains "interrupted" ends at once, without retrying
		  // and without using up retryCount.
		  foreach (var e in ae.InnerExceptions)
		  {
			if (e.Message.Contains("interrupted"))
			{
			  return Result.Fail<Queue>(e.Message);
			}
		  }
		  if (retryCount-- < 1)
		  {
			return Result.Fail<Queue>("RetryCount");

		  }
		  if (_ct.IsCancellationRequested)
		  {
			return Result.Fail<Queue>("CancellationRequested");
		  }

		  bus = CheckRmqServer(ae, bus);

		  continue;
		}
		catch (Exception e)
		{
		  // Here the retry check comes before the "interrupted" check, so once retries are used up
		  // an interrupted operation reports "RetryCount" instead of its message.
		  if (retryCount-- < 1)
		  {
			return Result.Fail<Queue>("RetryCount");
		  }

		  if (e.Message.Contains("interrupted"))
		  {
			return Result.Fail<Queue>(e.Message);
		  }

		  if (_ct.IsCancellationRequested)
		  {
			return Result.Fail<Queue>("CancellationRequested");
		  }

		  bus = CheckRmqServer(e, bus);

		  continue;
		}
	  }
	}

	/// <summary>
	/// Blocks until EasyNetQ has started consuming the queue and wraps the returned handle in
	/// RmqConsumer; addHandlers registers the handlers per message type. OpenBus must have run
	/// first.
	/// </summary>
	public IDisposable Consume(Queue queue, Action<IHandlerRegistration> addHandlers) => new RmqConsumer(_bus.Advanced.ConsumeAsync(queue, addHandlers).GetAwaiter().GetResult());

	/// <summary>
	/// Creates the bus only if none exists; calling it again keeps the current one.
	/// </summary>
	public void OpenBus()
	{
	  _bus = GetBus();
	}

	/// <summary>
	/// Asks EasyNetQ to connect the producer connection, then reports success only if its state
	/// reads Connected. Any exception, including one from a bus that was never opened, is returned
	/// as a failed Result carrying its message.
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
		return Result.Fail("Cannot connect to the RabbitMQ.");
	  }
	  catch (Exception e)
	  {
		return Result.Fail("Cannot connect to the RabbitMQ. " + e.Message);
	  }
	}

	private void RmqConnected(object sender, ConnectedEventArgs e)
	{
	  _logger.LogInfo(_rmqWrapperName + ".RmqConnected");
	}

	/// <summary>
	/// Builds "host:port" and appends the reason only when one is given, for example
	/// "RmqWrapper.RmqDisconnected: host:5671 reason".
	/// </summary>
	private void RmqDisconnected(object sender, DisconnectedEventArgs e)
	{
	  var at = $"{e.Hostname}:{e.Port}";
	  if (!string.IsNullOrWhiteSpace(e.Reason))
	  {
		at = at + $" {e.Reason}";
	  }
	  _logger.LogInfo(_rmqWrapperName + ".RmqDisconnected: " + at);
	}

	/// <summary>
	/// DeliveryMode 1 marks the message as non-persistent in AMQP terms. Timestamp holds DateTime
	/// ticks (100 ns units since year 1), not Unix seconds. expirationTimeout is in milliseconds,
	/// so 5000 expires the message after 5 s; zero or less leaves Expiration null, so no expiry is
	/// set on the message itself.
	/// </summary>
	private MessageProperties MakeMessageProperties(string messageType, int expirationTimeout = 0) => new() {
														Type = messageType,
														DeliveryMode = 1,
														AppId = _rmqConventions.ProductName,
														Timestamp = DateTime.UtcNow.Ticks,
														Expiration = expirationTimeout > 0 ? TimeSpan.FromMilliseconds(expirationTimeout) : null
													  };

	/// <summary>
	/// Always declares the exchange; the queue is declared and bound only when both queueName and
	/// routingKey are non-blank. Returns the exchange that SendMessage publishes to.
	/// </summary>
	private Result<Exchange> EnsurePublishInfrastructure(string exchangeName, string routingKey = "", string queueName = "", int perQueueTtl = 0,
	  bool exchangeDurable = false, bool queueDurable = true, bool queueAutoDelete = false)
	{
	  int retryCount = 3;
	  var bus = _bus.Advanced;
	  while (true)
	  {
		try
		{
		  if (_ct.IsCancellationRequested)
		  {
			return Result.Fail<Exchange>("CancellationRequested");
		  }

		  var exchange = bus.ExchangeDeclareAsync(exchangeName, ExchangeType.Topic, exchangeDurable, false, null, _ct).GetAwaiter().GetResult();

		  if (!string.IsNullOrWhiteSpace(queueName) && !string.IsNullOrWhiteSpace(routingKey))
		  {
			if (_ct.IsCancellationRequested)
			{
			  return Result.Fail<Exchange>("CancellationRequested");
			}

			Queue queue;
			if (perQueueTtl > 0)
			{
			  var perQueueTtlTimeSpan = TimeSpan.FromMilliseconds(perQueueTtl);
			  queue = bus.QueueDeclareAsync(queueName, c =>
			  {
				c.WithMessageTtl(perQueueTtlTimeSpan);
				c.AsDurable(queueDurable);
				c.AsAutoDelete(queueAutoDelete);
			  }, _ct).GetAwaiter().GetResult();

			}
			else
			{
			  queue = bus.QueueDeclareAsync(queueName, c =>
			  {
				c.AsDurable(queueDurable);
				c.AsAutoDelete(queueAutoDelete);
			  }, _ct).GetAwaiter().GetResult();
			}

			if (_ct.IsCancellationRequested)
			{
			  return Result.Fail<Exchange>("CancellationRequested");
			}

			bus.BindAsync(exchange, queue, routingKey, _ct).GetAwaiter().GetResult();
		  }
		  return Result.Ok(exchange);
		}
		catch (Exception e)
		{
		  // Same budget as the consume path: four attempts, then "RetryCount".
		  if (retryCount-- < 1)
		  {
			return Result.Fail<Exchange>("RetryCount");
		  }

		  if (e.Message.Contains("interrupted"))
		  {
			return Result.Fail<Exchange>(e.Message);
		  }

		  if (_ct.IsCancellationRequested)
		  {
			return Result.Fail<Exchange>("CancellationRequested");
		  }

		  bus = CheckRmqServer(e, bus);

		  continue;
		}
	  }
	}

	/// <summary>
	/// Only the innermost exception is inspected, and only when e has an inner exception. If that
	/// message contains "closed", the whole bus is rebuilt and stored in _bus; otherwise the caller
	/// retries on the old bus. For example, an AggregateException wrapping a closed-channel error
	/// triggers a rebuild, but a lone top-level exception mentioning "closed" does not.
	/// </summary>
	private IAdvancedBus CheckRmqServer(Exception e, IAdvancedBus old)
	{
	  if (e.InnerException != null)
	  {
		var inner = e.InnerException;
		while (inner.InnerException != null)
		{
		  inner = inner.InnerException;
		}
		if (inner.Message.Contains("closed"))
		{
		  _bus = GetBus(true);
		  return _bus.Advanced;
		}
	  }
	  return old;
	}
	/// <summary>
	/// Builds a bus when none exists or createNew is set; CreateConnectionConfiguration runs when
	/// the provider resolves the bus, so it reads the context parameters current at that time.
	/// </summary>
	private IBus GetBus(bool createNew = false)
	{
	  if (_bus == null || createNew)
	  {
		// EasyNetQ 8: the bus comes from a service collection; legacy conventions keep the type
		// names the server dispatches on, and the JSON body stays Newtonsoft's. The connection
		// events are handed in here.
		var services = new ServiceCollection();
		services.AddEasyNetQ(_ => CreateConnectionConfiguration()).UseLegacyConventions().UseLegacyTypeNaming();
		// With Microsoft dependency injection the last registration of a service is the one
		// resolved, so this serializer is used instead of EasyNetQ's default.
		services.AddSingleton<ISerializer>(new RmqJsonSerializer());
		services.AddSingleton(new AdvancedBusEventHandlers(connected: RmqConnected, disconnected: RmqDisconnected));
		_busServices = services.BuildServiceProvider();
		_bus = _busServices.GetRequiredService<IBus>();
	  }

	  return _bus;
	}

	/// <summary>
	/// Set once Dispose has run, so a second call returns without logging again.
	/// </summary>
	private bool _disposed;

	public void Dispose()
	{
	  Dispose(true);
	  GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The provider that created the bus goes to GuardedDispose and _bus is cleared; later calls
	/// that read _bus.Advanced then fail.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
	  if (_disposed)
	  {
		return;
	  }

	  if (_bus != null)
	  {
		_busServices.GuardedDispose();
		_bus = null;
	  }

	  _disposed = true;
	  _logger.LogInfo(_rmqWrapperName + ".Dispose finished");

	}

  }
}
