/*
 * Runs a bus RPC responder that answers each HzzoWsRequest through HzzoWsProxy and reports to the
 * SyreLia manager over IPC. RunAsync starts IPC first, then wires message-hub handlers, builds the
 * shared CommonResources and the proxy, and only then connects to RabbitMQ and registers the
 * proxy's Consume as the responder. After sending Ready it blocks until _sessionEnd or the main
 * cancellation fires. _sessionEnd is set by a failed ping, an IPC quit message, or the proxy,
 * which is handed the same event. Dispose unsubscribes the handlers, gives the responder and bus
 * up to 5 s to close, then releases the rest.
 */
using CytaviaHzzoWsClient.Infrastructure;
using CytaviaHzzoWsClient.Infrastructure.Rabbit;
using CytaviaHzzoWsService.RabbitMq;
using CytaviaHzzoWsService.StartUp;
using Easy.MessageHub;
using EasyNetQ;
using Microsoft.Extensions.DependencyInjection;
using Pelneto.CezihSupport;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.CytaviaEvent;
using Pelneto.Extensions;
using Pelneto.HzzoWs;
using Pelneto.InternalMessages;
using Pelneto.Ipc;
using Pelneto.IpcClient;
using Pelneto.Log;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace CytaviaHzzoWsService
{
    /// <summary>
    /// The queue session: answers every HzzoWsRequest on the bus (EasyNetQ RPC) with the
    /// HzzoWsResponse that HzzoWsProxy builds, reports each call and service problem to SyreLia and
    /// ends on the "quit" request, an IPC quit, a failed ping or the main cancellation.
    /// </summary>
    public class CallCentre : ICallCentre
    {
        private readonly ICytaviaHzzoWsContext _context;
        private readonly ILogger _logger;
        private readonly IMessageHub _messageHub;
        /// <summary>
        /// Subscription tokens kept so Dispose can unsubscribe each handler that RunAsync added.
        /// </summary>
        private readonly List<Guid> _subscriptions = new List<Guid>();
        /// <summary>
        /// Shared stop signal: RunAsync waits on it, and the hub handlers and the proxy set it.
        /// </summary>
        private readonly ManualResetEvent _sessionEnd = new ManualResetEvent(false);
        private IIpcServer _ipcServer;
        private IIpcClient _ipcClient;
        private CommonResources _commonResources;
        private HzzoWsProxy _hzzoWsProxy;
        private ServiceProvider _busProvider;
        private IAsyncDisposable _responder;
        private bool _disposed;

        public CallCentre(ICytaviaHzzoWsContext context)
        {
            Preconditions.CheckNotNull(context, nameof(context));
            _context = context;
            _logger = context.Logger;
            _messageHub = new MessageHub();
        }

        public async Task<CytaviaExitStatus> RunAsync()
        {
            var op = nameof(CallCentre) + "." + nameof(RunAsync);
            var config = _context.HzzoWsConfig;
            _logger.LogInfo($"{op} userId={_context.UserId} mode={config.WebServiceMode} osiginfo={config.HzzoOsigInfoServiceUrl} InfoOthers={config.InfoOthersServiceUrl}");
            // IPC comes first, so _ipcClient already exists when the hub handlers, the failure
            // path and the Ready message use it.
            StartIpc();
            _subscriptions.Add(_messageHub.Subscribe<SentMessageToHzzoWs>(HzzoWsProxy_SentMessageToHzzoWs));
            _subscriptions.Add(_messageHub.Subscribe<ServiceProblem>(m => _ipcClient.SendProblem(m.Message)));
            _subscriptions.Add(_messageHub.Subscribe<PingFailed>(m =>
            {
                _logger.LogFatal("Nema odgovora na ping. Prekidam rad.");
                _sessionEnd.Set();
            }));
            _subscriptions.Add(_messageHub.Subscribe<CytaviaMessage>(m =>
            {
                // Only the server quit message type ends the session; any other CytaviaMessage is
                // ignored here.
                if (m.MsgType == IpcConvention.ServerMessageQuit) _sessionEnd.Set();
            }));

            // The certificate comes from the card when one is in use, else from the store (-M).
            _commonResources = new CommonResources(_logger, config.HzzoOsigInfoServiceUrl, config.InfoOthersServiceUrl,
                config.HzzoWsTimeout, _context.UserId,
                _context.SmartCardType != SmartCardType.NoCard ? _context.SmartCard : null, _context.UserCertificate);
            // The proxy must exist before ConnectRmqAsync, because its Consume method is
            // registered as the RPC handler there.
            _hzzoWsProxy = new HzzoWsProxy(_messageHub, _logger, config.WebServiceMode, _sessionEnd);

            var rmq = _context.RmqConnectionParams;
            try
            {
                await ConnectRmqAsync(rmq).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // On a failed connection the manager gets an ALM report and a stop message with
                // RabbitMqInitProblem, and RunAsync returns without ever sending Ready; Dispose
                // still releases any built bus provider.
                _logger.LogException(op, e);
                _context.AlmReporter.WriteAlmReport($"{op} {e.Message} {rmq.RmqServer}:{rmq.RmqPort} vhost='{rmq.RmqVHost}'", AlmCategory.ProblemConnectingToBus);
                _ipcClient.SendStop(CytaviaExitStatus.RabbitMqInitProblem, e.Message);
                return CytaviaExitStatus.RabbitMqInitProblem;
            }

            // Ready is sent only after the responder is registered, so requests can be answered
            // from this point on.
            _ipcClient.SendReady();
            if (_context.PingManagerEnabled)
            {
                _ipcClient.StartPingTask();
            }

            // This blocks the calling thread instead of awaiting, and returns when either handle
            // is signalled.
            WaitHandle.WaitAny(new[] { _sessionEnd, _context.MainCancellationToken.WaitHandle });
            // The ping task is stopped before the stop message, so no ping follows the Ok stop
            // report.
            _ipcClient.StopPingTaskRequest();
            _logger.LogInfo(op + " stats " + GetStats());
            _ipcClient.SendStop(CytaviaExitStatus.Ok, "quit");
            return CytaviaExitStatus.Ok;
        }

        public string GetStats()
        {
            // This gives an empty string when RunAsync ended before the proxy was created.
            return _hzzoWsProxy?.GetStats() ?? string.Empty;
        }

        /// <summary>
        /// Own IPC server on the -a port, so SyreLia (-m) can send quit; the client registers the
        /// program with SyreLia and sends it the events.
        /// </summary>
        private void StartIpc()
        {
            var pid = Process.GetCurrentProcess().Id;
            _ipcServer = new CytaviaServiceMessageServer(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted,
                _context.ApplicationVersion, pid, _context.MainCancellationToken, _context.MyNetMqAddress.GetPreferedPort());
            _ipcServer.Start();
            // The client is given the server's actual address so the manager can reach this
            // process.
            _ipcClient = new CytaviaMessageClient(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted,
                _context.ManagerAddress, _ipcServer.MyAddress, _context.ApplicationName, _context.ApplicationVersion, pid,
                _context.MainCancellationToken);
            _ipcClient.SendStart();
        }

        private async Task ConnectRmqAsync(IRabbitConnectionParams rmq)
        {
            _logger.LogInfo($"Rmq server='{rmq.RmqServer}' port={rmq.RmqPort} virtual host='{rmq.RmqVHost}' user={rmq.RmqUserName}");
            IRmqConventions conventions = new RmqConventions();
            var host = new HostConfiguration(rmq.RmqServer, rmq.RmqPort);
            if (rmq.RmqTlsEnabled)
            {
                host.Ssl.Enabled = true;
                host.Ssl.ServerName = rmq.RmqServer;
                host.Ssl.CertPath = rmq.RmqCertPath;
                host.Ssl.CertPassphrase = rmq.RmqCertPassphrase;
            }

            var services = new ServiceCollection();
            services.AddEasyNetQ(c =>
            {
                c.Hosts = new List<HostConfiguration> { host };
                // The port is set both on the host entry and on the connection configuration.
                c.Port = rmq.RmqPort;
                c.VirtualHost = rmq.RmqVHost;
                c.UserName = rmq.RmqUserName;
                c.Password = rmq.RmqPassword;
                c.Name = _context.ApplicationName;
                c.RequestedHeartbeat = conventions.RequestedHeartBeat;
                c.PrefetchCount = conventions.PrefetchCount;
                c.PersistentMessages = conventions.PersistentMessages;
                c.PublisherConfirms = conventions.PublisherConfirms;
            });
            _busProvider = services.BuildServiceProvider();
            var bus = _busProvider.GetRequiredService<IBus>();
            // The linked source cancels the responder registration after 30 s or on main
            // cancellation, whichever comes first.
            using (var connectTimeout = CancellationTokenSource.CreateLinkedTokenSource(_context.MainCancellationToken))
            {
                connectTimeout.CancelAfter(TimeSpan.FromSeconds(30));
                _responder = await bus.Rpc.RespondAsync<HzzoWsRequest, HzzoWsResponse>(_hzzoWsProxy.Consume, connectTimeout.Token).ConfigureAwait(false);
            }
        }

        private void HzzoWsProxy_SentMessageToHzzoWs(SentMessageToHzzoWs message)
        {
            var par = message.Op;
            // For example, Op "Check" with Params "id=5" is reported as "Check(id=5)"; blank
            // Params leave the Op alone.
            if (!string.IsNullOrWhiteSpace(message.Params))
            {
                par += "(" + message.Params + ")";
            }
            // Each proxy call becomes one Operation event, stamped in UTC and tagged with the user
            // id.
            _ipcClient.SendCytaviaEvent(CytaviaEventCategory.Operation,
                CytaviaEventType.SentMessageToHzzoWs,
                DateTime.UtcNow,
                message.Last,
                CytaviaExitStatus.Ok,
                par,
                message.ErrorCode,
                "UserId=" + _context.UserId);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call returns at once.
            if (_disposed)
            {
                return;
            }

            foreach (var subscription in _subscriptions)
            {
                _messageHub.Unsubscribe(subscription);
            }
            // The bus is only async-disposable; the program does not wait more than 5 s for it.
            Task.Run(async () =>
            {
                // The responder is closed before the provider that owns the bus it was registered
                // on.
                if (_responder != null) await _responder.DisposeAsync().ConfigureAwait(false);
                if (_busProvider != null) await _busProvider.DisposeAsync().ConfigureAwait(false);
            }).Wait(TimeSpan.FromSeconds(5));
            // The rest is released once the 5 s wait ends, even if the bus disposal is still
            // running.
            _commonResources?.GuardedDispose();
            _ipcServer?.GuardedDispose();
            _messageHub.GuardedDispose();
            _sessionEnd.GuardedDispose();
            _disposed = true;
        }
    }
}
