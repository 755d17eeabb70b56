/*
 * Runs one station session from start to shutdown. CallCentreRunAsync goes through a fixed
 * sequence: start IPC, connect and log in to RabbitMQ, open local message storage, build the
 * request and response handlers, replay unsent stored responses, bind the dispatcher and signal
 * readiness. It then blocks on _programEnd. A stop can come from a hub QuitRequest or NeedRestart
 * message, an IPC "quit", or a failed reconnect. Each of these reaches CallCentreStopAsync, which
 * runs once, drains in-flight web service requests, releases the blocked run and waits briefly for
 * it to finish its logout. Dispose then tears down the handlers, subscriptions, bus, hub and IPC
 * server.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.CezdlihStorage;
using Pelneto.Cezdlih;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.CezihCard;
using Pelneto.Enarucivanje;
using Pelneto.Exceptions;
using Pelneto.InternalMessages;
using Pelneto.Ipc;
using Pelneto.IpcClient;
using Pelneto.Log;
using Pelneto.Rabbit;
using Pelneto.Security;
using Pelneto.CovidImporter;
using SolriVik.Infrastructure;
using Easy.MessageHub;

namespace SolriVik
{
    public partial class CallCentre : ICallCentre, IDisposable
    {
        /// <summary>
        /// Shared startup context. It supplies the logger, ALM reporter, RabbitMQ parameters,
        /// certificates, data path, the main cancellation token and MainCancel.
        /// </summary>
        readonly StartUp.IBrasaVelContext _context;
        readonly ILogger _logger;
        readonly IMessageHub _messageHub;
        /// <summary>
        /// Holds the tokens returned by each message hub subscription, so that Dispose can
        /// unsubscribe every one of them.
        /// </summary>
        readonly List<Guid> _subscriptions;
        /// <summary>
        /// Computed once from the context's NetMq address through IpcHelper.
        /// </summary>
        readonly int _ipcPreferedPort;

        IIpcClient _ipcClient;
        IIpcServer _ipcServer;
        IRmqWrapper _rmqWrapper;
        IRmqConnector _rmqConnector;
        /// <summary>
        /// Set by CallCentreStopAsync to release the WaitOne that keeps CallCentreRunAsync in its
        /// running state.
        /// </summary>
        readonly ManualResetEvent _programEnd;
        /// <summary>
        /// Set at the very end of CallCentreRunAsync, after logout. CallCentreStopAsync waits on it
        /// for at most 3000 ms, so a stop does not hang if the run never gets that far.
        /// </summary>
        readonly ManualResetEvent _runFinished;
        IRmqConventions _rmqConventions;
        IRmqCezdlihResponseSender _rmqCezdlihResponseSender;
        IRmqCezdlihRequestDispatcher _rmqCezdlihRequestDispatcher;
        SolriVik.Cezdlih.ICezdlihResponseHandler _cezdlihResponseHandler;
        SolriVik.Cezdlih.ICezdlihRequestHandler _cezdlihRequestHandler;
        IEnarucivanjeHandler _cijepniPunktHandler;
        ICovidImporterHandler _covidImporterHandler;
        ICezdlihRepository _storageHandler;
        readonly CertificateValidator _certificateValidator;
        bool _disposed;

        /// <summary>
        /// Linked token that fires when either the process main token or _internalTokenSource is
        /// cancelled. CallCentreRunAsync checks it between startup stages and returns
        /// CancelationRequested if it has fired.
        /// </summary>
        readonly CancellationToken _ct;
        readonly CancellationTokenSource _internalTokenSource;
        /// <summary>
        /// Volatile so that concurrent stop triggers from hub, IPC or reconnect threads see the
        /// first caller's claim.
        /// </summary>
        volatile bool _stopStarted;

        public CallCentre(StartUp.IBrasaVelContext context)
        {
            Preconditions.CheckNotNull(context, nameof(context));
            _context = context;
            _logger = context.Logger;
            _internalTokenSource = new CancellationTokenSource();
            // Linking lets an internal quit cancel _ct without touching the main token, while a
            // main cancellation still reaches this instance.
            _ct = CancellationTokenSource.CreateLinkedTokenSource(_context.MainCancellationToken, _internalTokenSource.Token).Token;
            _messageHub = new MessageHub();
            _subscriptions = new List<Guid>();
            _ipcPreferedPort = IpcHelper.GetPreferedPort(context.MyNetMqAddress);
            _programEnd = new ManualResetEvent(false);
            _runFinished = new ManualResetEvent(false);
            _certificateValidator = CertificateValidator.CreateCezihOk();
            // Registered on the static ServicePointManager, so it applies to HTTPS connections
            // made through that pipeline across the process, not only to calls made by this
            // object.
            ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidation;
        }

        /// <summary>
        /// Passes the certificate, chain and policy errors to the validator. On failure it reports
        /// to ALM with the issuer, subject and policy errors, logs the error and rejects the
        /// certificate. On success it logs at debug level and accepts. The same method is handed to
        /// RmqWrapper, so RabbitMQ TLS is checked by these rules too.
        /// </summary>
        bool RemoteCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            var res = _certificateValidator.IsValid(certificate, chain, sslPolicyErrors);
            if (res.Failure)
            {
                var extendedMsg = $"Certificate issuer: {certificate.Issuer} subject: {certificate.Subject} Errors: {sslPolicyErrors}";
                _context.AlmReporter.WriteAlmReport(res.Error, AlmCategory.CertificateError, description: extendedMsg);
                _logger.LogError($"RemoteCertificateValidation Error={res.Error}\n{extendedMsg}");
                return false;
            }
            _logger.LogDebug($"RemoteCertificateValidation OK, issuer={certificate.Issuer} subject={certificate.Subject}");
            return true;
        }

        async Task QuitAsync()
        {
            // The internal token is cancelled before the stop sequence starts, so code watching
            // _ct sees the cancellation before draining begins.
            _internalTokenSource.Cancel();
            await CallCentreStopAsync().ConfigureAwait(false);
        }

        public async Task<CytaviaExitStatus> CallCentreRunAsync()
        {
            // Each stage below needs objects built by the stage before it, so the order cannot
            // change. ConnectRmqAsync creates _rmqConnector, which login uses. Storage must exist
            // before the handlers. PrepareCezdlihDispatcher binds methods of those handlers.
            var op = $"{nameof(CallCentre)}.{nameof(CallCentreRunAsync)}";
            _logger.LogInfo($"{op} Kartica: mbo={_context.UserId} (userId={_context.SmartCard?.CardId ?? string.Empty})");
            StartIpc(op);
            if (_ct.IsCancellationRequested)
                return CytaviaExitStatus.CancelationRequested;

            // The cast selects the Subscribe overload that takes an Action of NeedRestart.
            _subscriptions.Add(_messageHub.Subscribe((Action<NeedRestart>)Program_NeedRestart));

            // QuitRequest carries its own drain limit in milliseconds. Other stop paths use the
            // default of -1.
            _subscriptions.Add(_messageHub.Subscribe<QuitRequest>(async m => 
            {
                await CallCentreStopAsync(m.MaxWaitForCezdlihResponseMs);
            }));

            var res = await ConnectRmqAsync();
            if (res.Failure)
            {
                var err = $"{op} {res.Error} {_context.RmqConnectionParams.RmqServer}:{_context.RmqConnectionParams.RmqPort} vhost='{_context.RmqConnectionParams.RmqVHost}'";
                _context.Logger.LogFatal(err);
                // Each fatal stage tells the IPC peer its exit status and error before returning.
                _ipcClient.SendStop(CytaviaExitStatus.RmqConnectionProblem, res.Error);
                _context.AlmReporter.WriteAlmReport(err, AlmCategory.StationRegistration, reportType: AlmReportEnum.Alm);
                return CytaviaExitStatus.RmqConnectionProblem;
            }
            if (_ct.IsCancellationRequested)
                return CytaviaExitStatus.CancelationRequested;

            var login = await _rmqConnector.SendLoginAsync().ConfigureAwait(false);
            if (login.Failure)
            {
                var err = $"{op} {"ne mogu se logirati na oe"} {_context.RmqConnectionParams.RmqServer}:{_context.RmqConnectionParams.RmqPort} vhost='{_context.RmqConnectionParams.RmqVHost}'";
                _context.Logger.LogFatal(err);
                _ipcClient.SendStop(CytaviaExitStatus.RmqLoginProblem, login.Error);
                _context.AlmReporter.WriteAlmReport(err, AlmCategory.StationRegistration, reportType: AlmReportEnum.Alm);
                _logger.LogFatal(err);
                return CytaviaExitStatus.LoginProblem;
            }
            if (_ct.IsCancellationRequested)
                return CytaviaExitStatus.CancelationRequested;

            // Storage is partitioned by month ("1M") and keeps at most 3 partitions under
            // DataPath. It opens only after a successful login.
            _storageHandler = new CezdlihRepository(almReporter: _context.AlmReporter, logger: _logger, partitionInterval: "1M", keepMaxPartitions: 3, dataFolder: _context.DataPath, "CezdlihStorage", "messages", password: "<storage-encryption-password>");
            res = _storageHandler.Init();
            if (res.Failure)
            {
                _context.Logger.LogFatal($"{op} {res.Error}");
                _ipcClient.SendStop(CytaviaExitStatus.StorageFailure, res.Error);
                _context.AlmReporter.WriteAlmReport(res.Error, AlmCategory.JavniKljuc);
                return CytaviaExitStatus.StorageFailure;
            }
            _cezdlihResponseHandler = new SolriVik.Cezdlih.CezdlihResponseHandler(_context, _ipcClient, _rmqCezdlihResponseSender, _storageHandler);
            // The smart card certificate is preferred. The context's UserCertificate is used when
            // there is no card or the card yields none.
            var cert = _context.SmartCard?.GetX509Certificate2() ?? _context.UserCertificate;
            _cezdlihRequestHandler = new SolriVik.Cezdlih.CezdlihRequestHandler(_context.CezdlihUri, _context.EVacUri, cert!, _context, _messageHub, _ipcClient,
                _cezdlihResponseHandler, _storageHandler, _context.MainCancellationToken);
            // These two handlers receive the main token rather than _ct, so an internal quit does
            // not cancel them through a token. CallCentreStopAsync stops them through StopRequest.
            _cijepniPunktHandler = new EnarucivanjeHandler(_context, _rmqConventions, _rmqWrapper, _context.MainCancellationToken);
            _covidImporterHandler = new CovidImporterHandler(_context, cert!, _rmqConventions, _rmqWrapper, _context.MainCancellationToken);
            // A recovery failure is reported and logged, but startup continues.
            res = await RunRecovery().ConfigureAwait(false);
            if (res.Failure)
            {
                _context.AlmReporter.WriteAlmReport(res.Error, AlmCategory.Undefined);
                _logger.LogError($"{op} RunRecovery problem={res.Error}");
            }
            if (_ct.IsCancellationRequested)
                return CytaviaExitStatus.CancelationRequested;

            // Must run after the handlers above are built, because it binds their methods as
            // request callbacks.
            PrepareCezdlihDispatcher();
            res = await _rmqCezdlihRequestDispatcher.ConsumeAsync().ConfigureAwait(false);
            if (res.Failure)
            {
                _logger.LogError($"{op} problem={res.Error}");
                _context.AlmReporter.WriteAlmReport(res.Error, AlmCategory.StationRegistration);
                return CytaviaExitStatus.RmqCezdlihRequestDispatcherProblem;
            }
            if (_ct.IsCancellationRequested)
                return CytaviaExitStatus.CancelationRequested;

            res = await CezdlihReadyAsync().ConfigureAwait(false);
            if (res.Failure)
            {
                _logger.LogError($"{op} problem={res.Error}");
                _context.AlmReporter.WriteAlmReport(res.Error, AlmCategory.StationRegistration);
                return CytaviaExitStatus.RmqSendProblem;
            }
            if (_ct.IsCancellationRequested)
                return CytaviaExitStatus.CancelationRequested;

            // Subscribed only after the first consume and the ready signal have succeeded.
            // RmqConnected messages published before this point are not handled here.
            _subscriptions.Add(_messageHub.Subscribe<RmqConnected>(async m =>
            {
                await RmqReconnect();
            }));
            if (_context.PingManagerEnabled)
                _ipcClient.StartPingTask();

            // Success is the default. The catch blocks below replace it; a cancellation also ends
            // as Success.
            var exitReason = CytaviaExitStatus.Success;
            var errorString = string.Empty;
            try
            {
                // Blocks the calling thread until CallCentreStopAsync sets _programEnd.
                _programEnd.WaitOne();
            }
            catch (CannotGetCertificateException cgce)
            {
                errorString = cgce.Message;
                exitReason = CytaviaExitStatus.SmartCardReadError;
                _context.AlmReporter.WriteAlmReport(cgce, categories: AlmCategory.SmartCardError, reportType: AlmReportEnum.Exception);
                _logger.LogError(cgce.Message);
            }
            catch (SmartCardChangedException sce)
            {
                errorString = sce.Message;
                exitReason = CytaviaExitStatus.SmartCardChanged;
                _context.AlmReporter.WriteAlmReport(sce, categories: AlmCategory.SmartCardError, reportType: AlmReportEnum.Exception);
                _logger.LogError(sce.Message);
            }
            catch (SmartCardException scx)
            {
                errorString = scx.Message;
                exitReason = CytaviaExitStatus.SmartCardReadError;
                _context.AlmReporter.WriteAlmReport(scx, categories: AlmCategory.SmartCardError, reportType: AlmReportEnum.Exception);
                _logger.LogException(op, scx);
            }
            catch (OperationCanceledException oce)
            {
                errorString = oce.Message;
                exitReason = CytaviaExitStatus.Success;
            }
            catch (Exception ex)
            {
                _context.AlmReporter.WriteAlmReport(ex, reportType: AlmReportEnum.Exception);
                exitReason = CytaviaExitStatus.UnhandledException;
                // When there is an inner exception, its message is the one passed to the IPC peer
                // and logged.
                if (ex.InnerException != null)
                {
                    errorString = ex.InnerException.Message;
                    _logger.LogException(op, ex.InnerException);
                }
                else
                {
                    errorString = ex.Message;
                    _logger.LogException(op, ex);
                }
            }
            // Shutdown order: stop pinging, cancel the internal token, report the exit reason over
            // IPC, then log out only if RabbitMQ is still connected.
            _ipcClient.StopPingTaskRequest();
            _internalTokenSource.Cancel();
            _ipcClient.SendStop(exitReason, errorString);
            if (_rmqConnector.IsConnected())
                await _rmqConnector.SendLogoutAsync().ConfigureAwait(false);
            else
            {
                var msg = $"rmq not connected: cannot send Logout message";                            
                _context.AlmReporter.WriteAlmReport(msg, AlmCategory.StationRegistration);
                _logger.LogInfo($"{op} {msg}");
            }
            // Releases the bounded wait in CallCentreStopAsync.
            _runFinished.Set();
            return exitReason;
        }

        /// <summary>
        /// Rebuilds the request dispatcher on the existing wrapper and connector after an
        /// RmqConnected message. Any exception triggers a full quit and returns
        /// RmqConnectionProblem.
        /// </summary>
        async Task<CytaviaExitStatus> RmqReconnect()
        {
            var op = $"{nameof(CallCentre)}.{nameof(RmqReconnect)}";
            try
            {
                // The dispatcher is null here if a stop has already disposed it.
                if (_rmqCezdlihRequestDispatcher != null)
                    DisposeBus(keepConnector: true);
                PrepareCezdlihDispatcher();
                var res = await _rmqCezdlihRequestDispatcher.ConsumeAsync().ConfigureAwait(false);
                if (res.Failure)
                {
                    _logger.LogError($"{op} problem={res.Error}");
                    _context.AlmReporter.WriteAlmReport(res.Error, AlmCategory.StationRegistration);
                    return CytaviaExitStatus.RmqCezdlihRequestDispatcherProblem;
                }
                if (_ct.IsCancellationRequested)
                    return CytaviaExitStatus.CancelationRequested;
            }
            catch (Exception ex)
            {
                _logger.LogException(op, ex);
                await QuitAsync();
                return CytaviaExitStatus.RmqConnectionProblem;
            }
            return CytaviaExitStatus.Success;
        }

        /// <summary>
        /// Replays stored responses that were never sent. The loop ends when storage returns a
        /// failure, or when the same Id comes back a second time, which means sending it did not
        /// clear it. For example, if storage returns A, then B, then A, responses A and B are each
        /// sent once and the loop stops at the second A. The method always returns Ok.
        /// </summary>
        async Task<Result> RunRecovery()
        {
            // TimeSpan.MaxValue is passed to SendStandardResponseAsync as its timing argument.
            var noClue = TimeSpan.MaxValue;
            var op = nameof(RunRecovery);
            var responses = new Dictionary<string, int>();
            while (true)
            {
                var q = _storageHandler.FindUnsentResponse();
                if (q.Failure)
                {
                    _logger.LogInfo($"{op}: {q.Error}");
                    break;
                }
                var msg = q.Value;
                if (responses.ContainsKey(msg.Id))
                {
                    _logger.LogInfo($"{op}: Ne mogu poslati response id={msg.Id} porukaId={msg.PorukaId}");
                    break;
                }
                responses[msg.Id] = 1;
                await _cezdlihResponseHandler.SendStandardResponseAsync(msg, op, noClue).ConfigureAwait(false);
            }
            return Result.Ok();
        }

        /// <summary>
        /// The quit is started without being awaited, so this handler returns at once.
        /// </summary>
        void Program_NeedRestart(NeedRestart message)
        {
            _logger.LogError($"{message.Reason}. Prekidam rad.");
            QuitAsync();
        }

        /// <summary>
        /// Logs fatally and starts an unawaited quit, like the NeedRestart handler.
        /// </summary>
        void IpcClient_PingFailed(PingFailed message)
        {
            _logger.LogFatal("Nema odgovora na ping. Prekidam rad.");
            QuitAsync();
        }

        /// <summary>
        /// Calls f until it returns non-null, at most retries times in total. With retries=3: the
        /// first call, then --retries gives 2 and 1 for two more calls, then 0 stops the loop, so 3
        /// calls. With retries of 1 or 0 there is a single call.
        /// </summary>
        void SendIpcMessage(string msg, string op, Func<CytaviaAnswer> f, int retries = 3)
        {
            CytaviaAnswer? response = f();
            while (response == null && --retries > 0) response = f();
            if (response == null)
            {
                _logger.LogError($"{op} nema odgovora na {msg} poruku !");
                return;
            }
            _logger.LogStatus($"{op} {msg} OK");
        }

        /// <summary>
        /// Names the thread, logs the message type, and reacts only to "quit". Every other type is
        /// logged and ignored.
        /// </summary>
        void IpcMessageServer_MessageReceived(CytaviaMessage message)
        {
            var op = $"{nameof(CallCentre)}.{nameof(IpcMessageServer_MessageReceived)}";
            DefaultConfigSimple.SetDefaultCurrentThreadName(op);
            _logger.LogInfo($"{op} {message.MsgType}");
            if (message.MsgType == "quit")
                QuitAsync();
        }

        async Task<Result> ConnectRmqAsync()
        {
            // Order: conventions, wrapper opened, health check, certificate read, then the
            // connector and response sender. A failure at any step returns early, leaving the
            // later fields unset.
            _logger.LogInfo($"Rmq server='{_context.RmqConnectionParams.RmqServer}' port={_context.RmqConnectionParams.RmqPort} virtual host='{_context.RmqConnectionParams.RmqVHost}' user={_context.RmqConnectionParams.RmqUserName}");

            // The second argument joins application name and version as "name=version".
            _rmqConventions = new RmqConventions(_context.StationId, _context.ApplicationName + "=" + _context.ApplicationVersion,
                _context.ApplicationVersion, _context.RunEnvironment, _context.UserId);

            _rmqWrapper = new RmqWrapper(_context, _rmqConventions, RemoteCertificateValidation, _messageHub);
            _rmqWrapper.OpenBus();

            var res = await _rmqWrapper.CheckHealthAsync();
            if (res.Failure)
                return res;

            // SmartCardType None selects the context's UserCertificate; any other type reads the
            // certificate from the smart card.
            var x509 = _context.SmartCardType == Pelneto.CezihSupport.SmartCardType.None ? X509CertificateData.ReadCertificate(_context.UserCertificate!) : X509CertificateData.ReadCertificate(_context.SmartCard!);
            if (x509.Failure)
            {
                // Publishing NeedRestart reaches Program_NeedRestart, which CallCentreRunAsync
                // subscribed before connecting, and that starts a quit.
                _messageHub.Publish(new NeedRestart($"{nameof(CallCentre)}.{nameof(ConnectRmqAsync)} ne mogu pristupiti certifikatu {x509.Error}", true));                
                return Result.Fail(x509.Error);
            }
            _rmqConnector = new RmqConnector(_context.UserId, x509.Value!, _rmqConventions, _rmqWrapper, _messageHub, _logger);
            _rmqCezdlihResponseSender = new RmqCezdlihResponseSender(_rmqConventions, _rmqWrapper, _logger);
            return Result.Ok();
        }

        void PrepareCezdlihDispatcher()
        {
            // Creates a new dispatcher on each call, at startup and on reconnect. Each request
            // type is then bound to a handler method, so the handlers must already exist.
            _rmqCezdlihRequestDispatcher = new RmqCezdlihRequestDispatcher(_rmqConventions, _rmqWrapper, _rmqConnector, _messageHub, _context.AlmReporter, _logger, _context.MainCancellationToken);
            _rmqCezdlihRequestDispatcher.SetOnLagerRequestAction(_cezdlihRequestHandler.SendLagerAsync);
            _rmqCezdlihRequestDispatcher.SetOnNarudzbaRequestAction(_cezdlihRequestHandler.SendNarudzbaAsync);
            _rmqCezdlihRequestDispatcher.SetOnObavijestOCijepljenjuRequest(_cezdlihRequestHandler.SendObavijestOCijepljenjuRequestAsync);
            _rmqCezdlihRequestDispatcher.SetOnOtpremnicaRequestAction(_cezdlihRequestHandler.SendOtpremnicaAsync);
            _rmqCezdlihRequestDispatcher.SetOnPrimkaRequestAction(_cezdlihRequestHandler.SendPrimkaAsync);
            _rmqCezdlihRequestDispatcher.SetOnOtpisRequestAction(_cezdlihRequestHandler.SendObavijestOPovratuOtpisuCjepivaAsync);
            _rmqCezdlihRequestDispatcher.SetOnObavijestONedolazakNaCijepljenjeRequestAction(_cezdlihRequestHandler.SendObavijestONedolazakNaCijepljenjeAsync);
            _rmqCezdlihRequestDispatcher.SetOnPrijavaNuspojaveCijepljenjaRequestAction(_cezdlihRequestHandler.SendPrijavaNuspojaveCijepljenjaAsync);
            _rmqCezdlihRequestDispatcher.SetOnSlanjePlanaImunizacijeRequestAction(_cezdlihRequestHandler.SendPlanImunizacijeAsync);
            _rmqCezdlihRequestDispatcher.SetOnPreuzimanjeOtpremniceRequestAction(_cezdlihRequestHandler.SendPreuzimanjeOtpremniceAsync);
            _rmqCezdlihRequestDispatcher.SetOnPreuzimanjePlanaImunizacijeRequestAction(_cezdlihRequestHandler.SendPreuzimanjePlanaImunizacijeAsync);
            _rmqCezdlihRequestDispatcher.SetOnUpitOCijepnomKartonuOsobeRequestAction(_cezdlihRequestHandler.SendUpitOCijepnomKartonuOsobeAsync);
            _rmqCezdlihRequestDispatcher.SetOnOtkazivanjeObavijestOCijepljenjeRequestAction(_cezdlihRequestHandler.SendOtkazivanjeObavijestOCijepljenjeAsync);
            _rmqCezdlihRequestDispatcher.SetOnEnarucivanjeListaNarucenihRequest(_cijepniPunktHandler.SendEnarucivanjeListaNarucenihAsync);
            _rmqCezdlihRequestDispatcher.SetOnCovidImporterRequest(_covidImporterHandler.SendCovidImporterTestDataAsync);
        }

        /// <summary>
        /// Waits for in-flight web service requests. A value of 0 returns at once. A negative value
        /// sets no caller cap, only the 10-minute limit. A positive value caps the wait in
        /// milliseconds. Requests older than 10 minutes are ignored. Each poll sleeps min(age of
        /// the oldest counted request, 5000, remaining cap). Example: the oldest request started
        /// 1200 ms ago, the cap is 3000 and 2000 ms have passed, so wait = min(1200, 5000) = 1200,
        /// maxSleep = 1000, and the sleep is 1000 ms.
        /// </summary>
        async Task WaitToReceiveWsResponseAsync(int maxWaitForCezdlihResponse)
        {
            var op = $"{nameof(CallCentre)}.{nameof(WaitToReceiveWsResponseAsync)}";
            if (maxWaitForCezdlihResponse == 0)
            {
                _logger.LogInfo($"{op} ignoriram odgovore CezdlihWs jer je maxWaitForCezdlihResponse={maxWaitForCezdlihResponse}.");
                return;
            }
            var ignoreOlderThan = new TimeSpan(0, 10, 0);
            DateTime start = DateTime.UtcNow;
            while (true)
            {
                IReadOnlyDictionary<string, DateTime> messagesInProcess = _cezdlihRequestHandler.GetMessageInProcess();
                if (messagesInProcess.Count < 1)
                {
                    _logger.LogInfo($"{op} svi odgovori CezdlihWs servisa su primljeni.");
                    return;
                }
                
                DateTime now = DateTime.UtcNow;
                TimeSpan longest = TimeSpan.Zero;
                // Starting at MaxValue means the first counted entry is always taken. If every
                // entry is ignored, longest stays zero.
                DateTime longestStart = DateTime.MaxValue;
                foreach (KeyValuePair<string, DateTime> p in messagesInProcess)
                {
                    if (now - p.Value > ignoreOlderThan)
                    {
                        _logger.LogDebug($"{op} ignoriram ");
                        continue;
                    }
                    if (p.Value < longestStart)
                    {
                        longest = now - p.Value;
                        longestStart = p.Value;
                    }
                }

                // Every request still in process is older than 10 minutes, so the drain is treated
                // as complete.
                if (longest == TimeSpan.Zero)
                {
                    _logger.LogInfo($"{op} svi odgovori CezdlihWs servisa su primljeni.");
                    return;
                }

                // Overall 10-minute limit that applies whatever the argument is.
                if (DateTime.UtcNow - start > ignoreOlderThan)
                {
                    _logger.LogInfo($"{op} isteklo je vrijeme za odgovore CezdlihWs servisa od {ignoreOlderThan.TotalMilliseconds}ms.");
                    return;
                }

                // The age is in milliseconds and is capped so the loop polls at least every 5
                // seconds.
                int wait = Math.Min((int)longest.TotalMilliseconds, 5000);

                if (maxWaitForCezdlihResponse > 0)
                {
                    var diff = DateTime.UtcNow - start;
                    int maxSleep = maxWaitForCezdlihResponse - (int)diff.TotalMilliseconds;
                    if (maxSleep < 1)
                    {
                        _logger.LogInfo($"{op} isteklo je vrijeme za odgovore CezdlihWs servisa od {maxWaitForCezdlihResponse}ms.");
                        return;
                    }
                    wait = Math.Min(maxSleep, wait);
                    
                }

                await Task.Delay(wait).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs only once, guarded by _stopStarted. The order is: cancel, stop pinging, stop the
        /// handlers, dispose the dispatcher, drain, release the run, wait up to 3 s for it, log
        /// message stats, then cancel the main token.
        /// </summary>
        public async Task CallCentreStopAsync(int maxWaitForCezdlihResponse = -1)
        {
            if (_stopStarted)
                return;
            _stopStarted = true;

            _logger.LogDebug($"{nameof(CallCentreStopAsync)} started.");
            _internalTokenSource.Cancel();
            _ipcClient.StopPingTaskRequest();
            // Null-conditional because a stop can arrive during startup, before these handlers are
            // built.
            _cezdlihRequestHandler?.StopRequest();
            _cijepniPunktHandler?.StopRequest();
            _covidImporterHandler?.StopRequest();
            // Keeps _rmqWrapper so that the run path's logout through _rmqConnector still has its
            // bus.
            DisposeBus(keepConnector: true);
            if (_cezdlihRequestHandler != null)
                await WaitToReceiveWsResponseAsync(maxWaitForCezdlihResponse).ConfigureAwait(false);
            _programEnd.Set();
            _runFinished.WaitOne(3000);
            if (_cezdlihRequestHandler != null)
                LogOperationStats.Log(_logger, _cezdlihRequestHandler.GetMessageStats(), "Poruka");
            // Cancelled last, so everything linked to the main token keeps running until the drain
            // and the run's logout are done.
            _context.MainCancel();
        }

        /// <summary>
        /// The dispatcher is always disposed and set to null. The wrapper is disposed and set to
        /// null only when keepConnector is false, as in Dispose.
        /// </summary>
        void DisposeBus(bool keepConnector = false)
        {
            _rmqCezdlihRequestDispatcher.GuardedDispose();
            _rmqCezdlihRequestDispatcher = null;            
            if (!keepConnector)
            {
                _rmqWrapper.GuardedDispose();
                _rmqWrapper = null;
            }
        }

        /// <summary>
        /// Standard dispose pattern; SuppressFinalize is called after the release.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by _disposed; the disposing flag is not read. The release order is: handlers,
        /// hub subscriptions, the whole bus including the wrapper, the hub, the IPC server, the two
        /// wait events, then the token source.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _cijepniPunktHandler.GuardedDispose();
            _covidImporterHandler.GuardedDispose();
            foreach (Guid k in _subscriptions)
                _messageHub.Unsubscribe(k);
            DisposeBus();
            _messageHub.GuardedDispose();
            _ipcServer.GuardedDispose();
            _ipcServer = null;
            _programEnd.GuardedDispose();
            _runFinished.GuardedDispose();
            _internalTokenSource.GuardedDispose();
            _disposed = true;
        }
    }
}
