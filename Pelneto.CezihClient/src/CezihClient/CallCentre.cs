/*
 * Runs one session in a fixed order: IPC with the manager, the VPN check, the local store, the
 * control bus and its config wait, the integration component with the message processor and two
 * scheduled jobs, then the message bus. A failing step goes through Fail, which records the exit
 * status and calls CallCentreStop, so CallCentreRunAsync returns that status without starting any
 * later step. Once everything is up, the run waits on _programEnd or the linked token. Quit only
 * sets _programEnd; the run then calls CallCentreStop itself. Dispose stops if needed, drops the
 * hub subscriptions and releases what the stop leaves open.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using CalraVex.Infrastructure.Rabbit;
using CalraVex.Infrastructure.Rabbit.MessagePart;
using CezihClient.Cezih;
using CezihClient.Command;
using CezihClient.Config;
using CezihClient.EntIk;
using CezihClient.FenmeNex;
using CezihClient.Infrastructure;
using CezihClient.Infrastructure.Storage;
using CezihContracts;
using CezihContracts.Entity;
using CezihContracts.EntIk;
using CezihContracts.Infrastructure;
using CezihIk.IntegrationComponent;
using CezihIk.Messages;
using CezihSqlite.Repository;
using Easy.MessageHub;
using Newtonsoft.Json;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.InternalMessages;
using Pelneto.Ipc;
using Pelneto.IpcClient;
using Pelneto.Log;
using Pelneto.Scheduler;
using Pelneto.Security;

namespace CezihClient
{
    /// <summary>
    /// One run of CalraVex: IPC with the manager, the VPN check, the local store, the control bus
    /// with the config sync, the integration component and the message processor, then the
    /// message bus from the office software; the poll and the resend of what the office software
    /// has not acknowledged run on the context's scheduler. It ends on quit (command, IPC, alarm
    /// that must quit, end of the dispatcher, failed ping).
    /// </summary>
    public class CallCentre : ICallCentre
    {
        /// <summary>
        /// Base name of the partition files (CezihClient24.&lt;interval&gt;.message.sqlite ...) and of
        /// the config file.
        /// </summary>
        public const string StorageFilePrefix = "CezihClient24";
        /// <summary>
        /// The e_sqlite3 build that System.Data.SQLite loads has no codec, so the files are plain.
        /// </summary>
        public const bool StorageEncrypted = false;
        /// <summary>
        /// Names under which the two jobs are added to the context's scheduler; they also head the
        /// log lines of a failing or unadded job.
        /// </summary>
        private const string PollJobName = "CezihPoll";
        private const string ResendJobName = "CezihResend";

        private readonly IFenmeNexContext _context;
        private readonly ILogger _logger;
        private readonly IMessageHub _messageHub;
        /// <summary>
        /// Every hub subscription id is kept here so Dispose can unsubscribe each one.
        /// </summary>
        private readonly List<Guid> _subscriptions;
        /// <summary>
        /// Set by Quit and by CallCentreStop; CallCentreRunAsync waits on it once startup succeeds.
        /// </summary>
        private readonly ManualResetEvent _programEnd;
        /// <summary>
        /// Handed to the configurator; StartControlBusAsync waits on it for at most
        /// ConfigWaitTimeout.
        /// </summary>
        private readonly ManualResetEvent _configOK;
        /// <summary>
        /// Lets Dispose cancel the run's token without touching the context's main token.
        /// </summary>
        private readonly CancellationTokenSource _internalTokenSource;
        /// <summary>
        /// Cancelled when either the main token or the internal one is cancelled; every bus, IPC
        /// part and processor gets this token.
        /// </summary>
        private readonly CancellationToken _ct;
        private readonly IEntIkConventions _entIkConventions;
        private readonly CertificateValidator _certificateValidator;
        /// <summary>
        /// Guards only the check-and-set of _stopped, so concurrent stops run the shutdown body
        /// once.
        /// </summary>
        private readonly object _stopLock = new object();
        private IIpcServer _ipcServer;
        private IIpcClient _ipcClient;
        private IStorageManager _storageManager;
        private IRmqWrapper _controlRmqWrapper;
        private IRmqWrapper _messageRmqWrapper;
        private FenmeNexControlBusConnector _controlBus;
        private FenmeNexMessageBusConnector _messageBus;
        private ClientConfigurator _configurator;
        private EntIkFactory _entIkFactory;
        private IEntIk _ik;
        private MessageProcessor _messageProcessor;
        private IRmqAdapter _rmqAdapter;
        private IUnexpectedProblemHandler _unexpectedProblemHandler;
        /// <summary>
        /// Stays Ok unless Fail sets it; CallCentreStop sends it to the manager and the run returns
        /// it.
        /// </summary>
        private CytaviaExitStatus _exitStatus = CytaviaExitStatus.Ok;
        private bool _stopped;
        private bool _disposed;

        public CallCentre(IFenmeNexContext context)
        {
            Preconditions.CheckNotNull(context, nameof(context));
            _context = context;
            _logger = context.Logger;
            _messageHub = new MessageHub();
            _subscriptions = new List<Guid>();
            _programEnd = new ManualResetEvent(false);
            _configOK = new ManualResetEvent(false);
            _internalTokenSource = new CancellationTokenSource();
            // The linked token combines the two sources, so cancelling either ends the wait in
            // CallCentreRunAsync.
            _ct = CancellationTokenSource.CreateLinkedTokenSource(context.MainCancellationToken, _internalTokenSource.Token).Token;
            _entIkConventions = new EntIkConventions();
            // Used by RemoteCertificateValidation for both the control bus and the message bus.
            _certificateValidator = CertificateValidator.CreateCezihOk();
        }

        public async Task<CytaviaExitStatus> CallCentreRunAsync()
        {
            var op = $"{nameof(CallCentre)}.{nameof(CallCentreRunAsync)}";
            _logger.LogInfo($"{op} userId={_context.UserId} station={_context.StationId}");
            // IPC starts first, so a failure in any later step still reaches the manager through
            // SendStop in CallCentreStop.
            StartIpc(op);

            var cezihConnection = new CezihConnection(_logger, _context.VpnCheck);
            // The handler is attached before the check, so a problem event raised during the check
            // can prompt the user.
            cezihConnection.CezihVpnProblem += CezihConnection_CezihVpnProblem;
            if (!cezihConnection.CheckCezihVpn())
                return Fail(op, CytaviaExitStatus.UserRequest, "CEZIH VPN nije spojen");

            // The store must exist before the control bus, since StartControlBusAsync passes its
            // CurrentRepository to the configurator and the ack handler.
            _storageManager = new StorageManager(_context.ApplicationVersion, _logger, _context.DataPath, StorageFilePrefix, StorageFilePrefix, StorageEncrypted);
            if (!_storageManager.Init())
                return Fail(op, CytaviaExitStatus.BadConfig, "ne mogu otvoriti lokalni storage " + _context.DataPath);

            // Must precede StartCezihSide, which reads all its config data from the configurator
            // built here.
            var controlResult = await StartControlBusAsync().ConfigureAwait(false);
            if (controlResult.Failure)
                return Fail(op, CytaviaExitStatus.ExternalProgramError, controlResult.Error);

            AppConfigPart appConfig;
            try
            {
                // StartCezihSide throws instead of returning a Result, so any exception from
                // building or starting the component ends the run as BadConfig.
                appConfig = StartCezihSide();
            }
            catch (Exception e)
            {
                _logger.LogException(op, e);
                return Fail(op, CytaviaExitStatus.BadConfig, e.Message);
            }

            // Started last: it needs the broker named by appConfig, and each received message goes
            // to the processor started in StartCezihSide.
            var messageResult = await StartMessageBusAsync(appConfig).ConfigureAwait(false);
            if (messageResult.Failure)
                return Fail(op, CytaviaExitStatus.ExternalProgramError, messageResult.Error);

            // The scheduler task is not awaited; it runs the jobs added in StartCezihSide and is
            // stopped by CallCentreStop.
            _ = _context.CytaviaScheduler.RunAsync(_ct);
            // Pinging runs only when enabled; the PingFailed subscription in StartIpc then quits
            // the run.
            if (_context.PingManagerEnabled)
                _ipcClient.StartPingTask();
            SendIpcMessage("Ready", op, _ipcClient.SendReady);

            // This thread waits here until a stop sets _programEnd.
            await Task.Run(() => WaitHandle.WaitAny(new[] { _programEnd, _ct.WaitHandle })).ConfigureAwait(false);
            // After a Quit this performs the shutdown; if a stop already ran, it returns at once.
            CallCentreStop();
            return _exitStatus;
        }

        /// <summary>
        /// Sends client_status down, stops the sender, the component and the consumers, and closes
        /// the store; a second call does nothing.
        /// </summary>
        public void CallCentreStop()
        {
            // The body runs outside the lock, so a second caller returns before the first caller's
            // shutdown has finished.
            lock (_stopLock)
            {
                if (_stopped) return;
                _stopped = true;
            }
            _logger.LogInfo($"{nameof(CallCentre)}.{nameof(CallCentreStop)}");
            _ipcClient?.StopPingTaskRequest();
            _context.CytaviaScheduler?.Stop();
            // Status down is sent before consuming stops and before the connectors are disposed,
            // while the message bus is still open.
            _messageBus?.SendStatusDown(_context.UserId);
            _messageBus?.StopConsuming();
            _messageProcessor?.SenderStop();
            _ik?.StopMessageHandling();
            // Connectors are disposed before the wrappers they publish and consume through.
            _messageBus?.GuardedDispose();
            _controlBus?.GuardedDispose();
            _messageRmqWrapper?.GuardedDispose();
            _controlRmqWrapper?.GuardedDispose();
            // The store is closed after the processor, the component and the buses that write to
            // it are stopped.
            _storageManager?.CurrentRepository?.StopRepository();
            // Carries the status that Fail may have set, or Ok.
            _ipcClient?.SendStop(_exitStatus);
            // Set last, so the run's wait ends only after the shutdown; setting it again is
            // harmless.
            _programEnd.Set();
        }

        /// <summary>
        /// Does no cleanup itself, so it can be called from hub, IPC and command handlers; the
        /// waiting run performs the stop.
        /// </summary>
        private void Quit(string why)
        {
            _logger.LogInfo($"{nameof(CallCentre)}.{nameof(Quit)} {why}");
            _programEnd.Set();
        }

        private CytaviaExitStatus Fail(string op, CytaviaExitStatus status, string error)
        {
            _logger.LogFatal($"{op} {error}");
            _context.AlmReporter.WriteAlmReport($"{op} {error}", AlmCategory.Client);
            // The status is stored before CallCentreStop so SendStop reports it to the manager.
            _exitStatus = status;
            CallCentreStop();
            return status;
        }

        #region IPC

        private void StartIpc(string op)
        {
            // The server starts before the client is built, because the client is given the
            // server's own address.
            _ipcServer = new CytaviaServiceMessageServer(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted,
                _context.ApplicationVersion, _context.CurrentProcessId, _ct, IpcHelper.GetPreferedPort(_context.MyNetMqAddress));
            _ipcServer.Start();
            _ipcClient = new CytaviaMessageClient(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted,
                _context.ManagerAddress, _ipcServer.MyAddress, _context.ApplicationName, _context.ApplicationVersion,
                _context.CurrentProcessId, _ct);
            _subscriptions.Add(_messageHub.Subscribe<CytaviaMessage>(m =>
            {
                // Only the quit message type is acted on; other message types are ignored by this
                // subscription.
                if (m.MsgType == IpcConvention.ServerMessageQuit) Quit("IPC quit");
            }));
            _subscriptions.Add(_messageHub.Subscribe<PingFailed>(m => Quit("nema odgovora na ping")));
            SendIpcMessage("Start", op, _ipcClient.SendStart);
        }

        /// <summary>
        /// A null answer counts as no reply; with retries 3, f is called at most three times (the
        /// first call, then while --retries gives 2 and 1). Giving up is only logged and the run
        /// goes on.
        /// </summary>
        private void SendIpcMessage(string msg, string op, Func<CytaviaAnswer> f, int retries = 3)
        {
            CytaviaAnswer response = f();
            while (response == null && --retries > 0) response = f();
            if (response == null)
                _logger.LogError($"{op} nema odgovora na {msg} poruku !");
        }

        /// <summary>
        /// The manager asks the user to connect the VPN; anything but OK ends the run.
        /// </summary>
        private void CezihConnection_CezihVpnProblem(object sender, GenericCancelEventArgs e)
        {
            var answer = _ipcClient.MessageForUser(new[] { e.Value, GuiConvention.MsgCancelToExit, GuiConvention.MsgOkAfterVpnConnected }, true);
            // Compared case-insensitively; any other answer, null included, sets Cancel and so
            // ends the run.
            e.Cancel = !string.Equals(answer, "OK", StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Control bus and config

        private bool RemoteCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Failures are logged with the validator's error text before the connection is
            // refused.
            var res = _certificateValidator.IsValid(certificate, chain, sslPolicyErrors);
            if (res.Failure) _logger.LogError($"RemoteCertificateValidation Error={res.Error}");
            return res.Success;
        }

        private async Task<Result> StartControlBusAsync()
        {
            var conventions = new RmqConventions(_context.StationId, _context.ApplicationName, _context.RunEnvironment.ToString());
            // A null config part makes the wrapper take the broker address, port and vhost from
            // the context.
            _controlRmqWrapper = new RmqWrapper(_context, conventions, RemoteCertificateValidation, null, "ControlBus");
            // OpenBus must come first, as the health check uses the bus it creates.
            _controlRmqWrapper.OpenBus();
            var health = await _controlRmqWrapper.CheckHealthAsync(_ct).ConfigureAwait(false);
            if (health.Failure)
                return health;

            _controlBus = new FenmeNexControlBusConnector(_context.UserId, conventions, _controlRmqWrapper, _logger, _ct);
            // The executor's quit callback only sets _programEnd through Quit.
            var executor = new CommandExecutor(_controlBus, () => Quit("quit"), _logger);
            _configurator = new ClientConfigurator(_context.UserId, _controlBus, _storageManager.CurrentRepository, _configOK, _logger);
            // All actions are registered before StartConsuming, so no message arrives without its
            // handler.
            _controlBus.RegisterActions(executor, _configurator);
            _controlBus.RegisterOnAnswerAckAction(new AnswerAckHandler(_storageManager, _logger).AnswerAcknowledged);
            // A null consumer from StartConsuming is taken as failure to consume.
            if (_controlBus.StartConsuming() == null)
                return Result.Fail("ne mogu primati poruke s kontrolnog busa");

            // Without an answer in time the stored config is used, if there is one.
            _configurator.RequestConfig();
            // Fails only when the wait times out and no user data is present; a timed-out wait
            // with stored user data goes on with it.
            if (!_configOK.WaitOne(_context.ConfigWaitTimeout) && string.IsNullOrWhiteSpace(_configurator.UserData))
                return Result.Fail("nema konfiguracije za " + _context.UserId);
            return Result.Ok();
        }

        #endregion

        #region CEZIH side

        /// <summary>
        /// Builds the integration component and the sender from the config parts and starts them;
        /// returns the part that names the message bus.
        /// </summary>
        private AppConfigPart StartCezihSide()
        {
            var adapter = new ConfigAdapter(_entIkConventions, _logger);
            var appConfig = adapter.MakeAppConfig(_configurator.AppConfigData);
            var entIkConfig = adapter.MakeEntIkConfig(_configurator.EntIkConfigData);
            // The provider needs the Aid, so the app config is parsed first.
            var provider = adapter.MakeProviderConfig(_configurator.UserData, appConfig.Aid);
            var facilities = adapter.MakeMedicalFacilites(_configurator.MedicalFacilityData);
            var stornoConfig = adapter.MakeStornoConfig(_configurator.StornoConfigData);
            var allowedMessages = new AllowedMessagesFilter(adapter.CurrentUserRole);
            // The first facility becomes the organization; the poll job tolerates it being null.
            var organization = facilities.GetFirst();
            var hzzoCode = JsonConvert.DeserializeObject<User>(_configurator.UserData)?.hzzo_number;

            // Hub subscriptions come before the component and processor start, so events they
            // publish from the start are handled.
            SubscribeHub();

            _entIkFactory = new EntIkFactory(_messageHub, _context.SmartCard, adapter.MedicalActivity, hzzoCode, _entIkConventions,
                entIkConfig, organization, provider, new SendingApplicationConfig(_entIkConventions),
                _context.UserCertificate, _context.SmartCardType, _logger);
            _ik = _entIkFactory.Create();
            _ik.StartMessageHandling();

            var strategy = new SendCezihMessageStrategyNMW(_entIkFactory.CezihTraditionalMessageSender, _entIkFactory.PomagalaMessageSender,
                _entIkFactory.FtukMessageSender, _entIkFactory.NjegaMessageSender, _logger);
            var expireStrategy = new ExpireMessageStrategy(_entIkConventions, stornoConfig, allowedMessages);
            _messageProcessor = new MessageProcessor(_messageHub, _context.SmartCard, facilities, new ConversationAdapter(),
                new DefaultConversationIdGenerationStrategy(), expireStrategy, allowedMessages, strategy, _logger,
                _storageManager.CurrentRepository, _ik, new SimpleMessageProcessorController(_logger), _ct);
            _messageProcessor.Run();

            // The poll identifies the application as the prefix followed by Aid, plus the
            // provider's and organization's identifiers.
            AddJob(PollJobName, _entIkConventions.CheckNewMessageInterval, () =>
                _ik.SendPollRequest(_entIkConventions.InstanceIdentifierPrefix + appConfig.Aid, provider.InstanceIdentifier, organization?.InstanceIdentifier));
            AddJob(ResendJobName, _entIkConventions.CheckStatusInterval, ResendUnacknowledged);
            return appConfig;
        }

        private void AddJob(string name, TimeSpan every, Action action)
        {
            // Exceptions are caught inside the job, logged under its name and returned as a failed
            // Result; the first run is due now and later ones every interval.
            var added = _context.CytaviaScheduler.AddJob(new CytaviaSchedulerJob(name, ct =>
            {
                try
                {
                    action();
                    return Result.Ok();
                }
                catch (Exception e)
                {
                    _logger.LogException(name, e);
                    return Result.Fail(e.Message);
                }
            }, null, DateTimeOffset.Now, default, null, every, 0));
            // A job that cannot be added is only logged; the run continues without it.
            if (added.Failure) _logger.LogError($"{nameof(CallCentre)} job {name}: {added.Error}");
        }

        /// <summary>
        /// Opens the new month's partition when one starts, then sends again the answers and the
        /// integration message ids the office software has not acknowledged.
        /// </summary>
        private void ResendUnacknowledged()
        {
            var repo = _storageManager.CurrentRepository;
            // Checked before the searches, so the CurrentIsoInterval sent with each item is read
            // after any switch to a new partition.
            repo.OpenNewIntervalIfNeeded();
            // A null search result is treated as an empty list, so nothing is sent.
            foreach (var answer in repo.FindUnsentAnswers() ?? new List<IAnswerTransferData>())
                FenmeNexHelper.SendCezihAnswerToFenmeNex(answer, repo.CurrentIsoInterval, _messageBus, _context);
            foreach (var message in repo.FindUnsentIkMsgIds() ?? new List<ICezihMessageEntity>())
                FenmeNexHelper.SendIkMsgIdToFenmeNex(message, repo.CurrentIsoInterval, _messageBus, _context);
        }

        private void SubscribeHub()
        {
            _unexpectedProblemHandler = new UnexpectedProblemHandler(_context);
            // Each message entity published on the hub is forwarded with the name of the partition
            // open at that moment.
            _subscriptions.Add(_messageHub.Subscribe<ICezihMessageEntity>(m =>
                FenmeNexHelper.SendIkMsgIdToFenmeNex(m, _storageManager.CurrentRepository.CurrentIsoInterval, _messageBus, _context)));
            _subscriptions.Add(_messageHub.Subscribe<CezihMsgSenderAnswerReceived>(m => AnswerReceived(m.Answer)));
            _subscriptions.Add(_messageHub.Subscribe<CezihAnswerReceiverAnswerReceived>(m => AnswerReceived(m.Answer)));
            _subscriptions.Add(_messageHub.Subscribe<CezihMsgSenderException>(m =>
                _context.AlmReporter.WriteAlmReport(m.Exception, AlmCategory.CezihMessageProcessor, description: "ServerId=" + m.Message?.ServerId)));
            _subscriptions.Add(_messageHub.Subscribe<CezihAnswerReceiverException>(m =>
                _context.AlmReporter.WriteAlmReport(m.Exception, AlmCategory.CezihMessageProcessor, description: $"{m.AnswerType} RequestId={m.RequestId} ResponseId={m.ResponseId}")));
            _subscriptions.Add(_messageHub.Subscribe<UnexpectedProblem>(_unexpectedProblemHandler.MessageProcessor_UnexpectedProblem));
            _subscriptions.Add(_messageHub.Subscribe<EntIkAlarm>(m =>
            {
                // Only alarms flagged MustQuit end the run; others are ignored here.
                if (m.MustQuit) Quit(m.Name + " " + m.Description);
            }));
            _subscriptions.Add(_messageHub.Subscribe<QuitRequest>(m => Quit(nameof(QuitRequest))));
        }

        /// <summary>
        /// Stores an answer of CEZIH in the open partition and publishes it with that partition's
        /// name, the one its AnswerAck brings back. An answer raised by the poll comes without the
        /// server id: it is that of the stored message the component's id (IkMessageId) names.
        /// </summary>
        private void AnswerReceived(IAnswerTransferData answer)
        {
            var repo = _storageManager.CurrentRepository;
            // The stored message is looked up only when the answer has no server id; otherwise
            // sentMsg stays null.
            var sentMsg = string.IsNullOrEmpty(answer.ServerMsgId) ? repo.FindServerMsg(answer.IkMessageId) : null;
            // Null or empty lookup results leave the answer unchanged; otherwise the first match
            // supplies ServerId and every other field is copied as is.
            if (sentMsg?.Count > 0)
                answer = new AnswerTransferData(answer.AnswerType, answer.AnswerXml, answer.AnswerData, answer.IkMessageId, answer.IkAnswerId,
                    answer.AckCode, answer.MessageTypeCode, answer.ReasonCode, answer.ResultText, answer.Author,
                    sentMsg[0].ServerId, answer.AnswerFlags, answer.FilesCount, answer.ResponseTime, answer.Recipient);
            // A failed write is only logged; the answer is still published.
            if (!repo.WriteAnswer(answer))
                _logger.LogError($"{nameof(CallCentre)} ne mogu zapisati odgovor IkAnswerId={answer.IkAnswerId}");
            FenmeNexHelper.SendCezihAnswerToFenmeNex(answer, repo.CurrentIsoInterval, _messageBus, _context);
        }

        #endregion

        #region Message bus

        /// <summary>
        /// The office software's queue, on the broker that the AppConfig part names; every
        /// MessageForCezih is stored first and then queued for sending.
        /// </summary>
        private async Task<Result> StartMessageBusAsync(AppConfigPart appConfig)
        {
            // A blank queue in the config part falls back to the station id.
            var queue = string.IsNullOrWhiteSpace(appConfig.Queue) ? _context.StationId : appConfig.Queue;
            var conventions = new RmqConventions(_context.StationId, _context.ApplicationName, _context.RunEnvironment.ToString());
            // Passing the part makes this wrapper connect to its server, port and vhost, while
            // credentials and TLS still come from the context.
            _messageRmqWrapper = new RmqWrapper(_context, conventions, RemoteCertificateValidation, appConfig, "MessageBus");
            _messageRmqWrapper.OpenBus();
            var health = await _messageRmqWrapper.CheckHealthAsync(_ct).ConfigureAwait(false);
            if (health.Failure)
                return health;

            _rmqAdapter = new RmqAdapter();
            _messageBus = new FenmeNexMessageBusConnector(_context.UserId, conventions, _messageRmqWrapper, queue, _logger, _ct);
            _messageBus.RegisterOnMessageForCezihAction(MessageForCezihReceived);
            if (_messageBus.StartConsuming() == null)
                return Result.Fail("ne mogu primati poruke s busa poruka " + queue);
            // Status up is sent only after consuming has started.
            _messageBus.SendStatusUp(_context.UserId);
            return Result.Ok();
        }

        private void MessageForCezihReceived(MessageForCezih data)
        {
            var message = _rmqAdapter.RmqToStorageMessage(data);
            // A message that cannot be stored is dropped here, so the processor only ever receives
            // stored messages.
            if (!_storageManager.CurrentRepository.WriteMessage(message))
            {
                _logger.LogError($"{nameof(CallCentre)} ne mogu zapisati poruku ServerMsgId={data.ServerMsgId}");
                return;
            }
            _messageProcessor.EnqueueMessage(message);
        }

        #endregion

        public void Dispose()
        {
            if (_disposed) return;
            // The flag is set before stopping, so a re-entrant call returns at once.
            _disposed = true;
            CallCentreStop();
            // Unsubscribing after the stop means events raised during shutdown are still handled.
            foreach (var s in _subscriptions) _messageHub.Unsubscribe(s);
            _messageProcessor?.GuardedDispose();
            _entIkFactory?.GuardedDispose();
            // The server is stopped before it is disposed.
            _ipcServer?.StopIpcServer();
            _ipcServer?.GuardedDispose();
            // Cancelled after the components are released, ending anything still waiting on the
            // linked token.
            _internalTokenSource.Cancel();
            _internalTokenSource.GuardedDispose();
            _programEnd.GuardedDispose();
            _configOK.GuardedDispose();
        }
    }
}
