/*
 * Runs one client session: it starts IPC, connects to a RabbitMQ bus, logs in, builds a
 * JaldenoSender around the user's certificate, routes four request types from a dispatcher to that
 * sender, then blocks until a stop is signalled and returns an exit status. State is shared
 * through a linked cancellation token, a message hub whose subscriptions trigger quit, restart and
 * reconnect, and two ManualResetEvents that link CallCentreRunAsync with CallCentreStopAsync. The
 * order matters: ConnectRmqAsync must come before login, the sender before the dispatcher, and
 * stop sets _programEnd before it waits on _runFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.Exceptions;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Ipc;
using Pelneto.IpcClient;
using Pelneto.Jaldeno;
using Pelneto.Config;
using Pelneto.Rabbit;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Easy.MessageHub;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Authentication;
using Pelneto.Log;
using Pelneto.JaldenoClient.StartUp;
using Pelneto.InternalMessages;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Pelneto.Security;

namespace Pelneto.JaldenoClient
{
    /// <summary>
    /// Podsustav klijenta s RabbitMq komunikacijom i komunikacijom s nadrejenim dijelom programa
    /// </summary>
    public partial class CallCentre : ICallCentre
    {
        private readonly ICytaviaJaldenoContext _context;
        private readonly ILogger _logger;


        // Observer 
        private readonly IMessageHub _messageHub;
        /// <summary>
        /// Holds the id of each hub subscription so that Dispose can unsubscribe every handler this
        /// instance registered.
        /// </summary>
        private readonly List<Guid> _subscriptions;

        // Ipc
        private IIpcClient _ipcClient;
        private IIpcServer _ipcServer;
        /// <summary>
        /// Taken once in the constructor from the context's NetMq address.
        /// </summary>
        private readonly int _ipcPreferedPort;

        // Rmq
        private IRmqWrapper _rmqWrapper;
        private IRmqConnector _rmqConnector;
        private IRmqConventions _rmqConventions;
        private IRmqRequestDispatcher _rmqRequestDispatcher;
        /// <summary>
        /// Created only in CallCentreRunAsync after a successful login, so it is null before then;
        /// stop and dispose check for null.
        /// </summary>
        private IJaldenoSender _jaldenoSender;

        /// <summary>
        /// Signalizira da se program treba završiti
        /// </summary>
        private readonly ManualResetEvent _programEnd;
        /// <summary>
        /// Signalizira da je run završio
        /// </summary>
        private readonly ManualResetEvent _runFinished;
        /// <summary>
        /// Used both for the process-wide HTTPS callback and for the bus connection, through
        /// RemoteCertificateValidation.
        /// </summary>
        private readonly CertificateValidator _certificateValidator;
        /// <summary>
        /// Makes Dispose run its cleanup once; later calls return straight away.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Cancelled when either the context's main token or _internalTokenSource is cancelled; the
        /// run and reconnect steps check it between awaits.
        /// </summary>
        private readonly CancellationToken _ct;
        private readonly CancellationTokenSource _internalTokenSource;
        /// <summary>
        /// Volatile because stop can be asked for from hub, IPC and ping threads; the first caller
        /// sets it and every later call returns at once.
        /// </summary>
        private volatile bool _stopStarted;

        public CallCentre(ICytaviaJaldenoContext context)
        {
            Preconditions.CheckNotNull(context, nameof(context));
            _context = context;
            _logger = context.Logger;
            _internalTokenSource = new CancellationTokenSource();
            // Linking lets this class cancel its own work through _internalTokenSource without
            // cancelling the context's main token.
            _ct = CancellationTokenSource.CreateLinkedTokenSource(_context.MainCancellationToken, _internalTokenSource.Token).Token;
            _messageHub = new MessageHub();
            _subscriptions = new List<Guid>();
            _ipcPreferedPort = IpcHelper.GetPreferedPort(context.MyNetMqAddress);
            _programEnd = new ManualResetEvent(false);
            _runFinished = new ManualResetEvent(false);
            // The handler is added to the static ServicePointManager callback, so HTTPS
            // connections made through it anywhere in the process are checked by this instance.
            _certificateValidator = CertificateValidator.CreateCezihOk();
            ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidation;
        }

        /// <summary>
        /// Returning false fails the TLS handshake. A failure is sent as an ALM security report and
        /// logged with issuer, subject and policy errors; a success is logged only at debug level.
        /// </summary>
        private bool RemoteCertificateValidation(
                object sender,
                X509Certificate certificate,
                X509Chain chain,
                SslPolicyErrors sslPolicyErrors)
        {
            Result isValid = _certificateValidator.IsValid(certificate, chain, sslPolicyErrors);
            if (isValid.Failure)
            {
                var errs = $"Certificate issuer: {certificate.Issuer} subject: {certificate.Subject} Errors: {sslPolicyErrors}";
                _context.AlmReporter.WriteAlmReport(isValid.Error, AlmCategory.Security, "", "", errs);
                _logger.LogError($"RemoteCertificateValidation Error={isValid.Error}\n{errs}");
                return false;
            }
            _logger.LogDebug($"RemoteCertificateValidation OK, issuer={certificate.Issuer} subject={certificate.Subject}");
            return true;
        }

        /// <summary>
        /// Prekida cjelokupni rad programa, ali čeka da Jaldeno dobije zadnje poruke
        /// </summary>
        /// <returns>Vraća da je program upješno završen</returns>
        private async Task QuitAsync()
        {
            // Cancelling the internal source first stops the _ct checks in run and reconnect
            // before the stop sequence waits.
            _internalTokenSource.Cancel();
            await CallCentreStopAsync().ConfigureAwait(false);
        }


        /// <summary>
        /// Each setup step returns its own exit status on failure, and _ct is checked after every
        /// awaited step so a cancel during setup returns KilledByCancelled. After setup the method
        /// blocks on _programEnd, then does the shutdown itself: it stops the ping, cancels, sends
        /// stop over IPC and logs out.
        /// </summary>
        public async Task<CytaviaExitStatus> CallCentreRunAsync()
        {
            string op = "CallCentre.CallCentreRunAsync";
            _logger.LogInfo($"{op} Kartica: mbo={_context.UserId} (userId={_context.SmartCard?.CardId ?? string.Empty})");
            // IPC is started first because the failure branches below report to the parent through
            // _ipcClient.SendStop.
            StartIpc(op);

            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.KilledByCancelled;
            }
            // Registered before ConnectRmqAsync so that the NeedRestart it publishes when the
            // certificate can't be read is already handled and starts a quit.
            _subscriptions.Add(_messageHub.Subscribe<NeedRestart>(Program_NeedRestart));
            // A QuitRequest carries its own maximum wait for Jaldeno responses, which is passed on
            // to the stop sequence.
            _subscriptions.Add(_messageHub.Subscribe<QuitRequest>(async m => await CallCentreStopAsync(m.MaxWaitForJaldenoResponseMs)));
            var con = await ConnectRmqAsync();
            if (con.Failure) 
            {
                var serr = $"{op} {con.Error} {_context.RmqConnectionParams.RmqServer}:{_context.RmqConnectionParams.RmqPort} vhost='{_context.RmqConnectionParams.RmqVHost}'";
                _context.Logger.LogFatal(serr);
                _ipcClient.SendStop(CytaviaExitStatus.CantConnectToMessageServer, con.Error);
                _context.AlmReporter.WriteAlmReport(serr, AlmCategory.Rmq);
                return CytaviaExitStatus.CantConnectToMessageServer;
            }
            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.KilledByCancelled;
            }
            if ((await _rmqConnector.SendLoginAsync().ConfigureAwait(false)).Failure) 
            {
                var serr = $"{op} {"ne mogu se logirati na oe"} {_context.RmqConnectionParams.RmqServer}:{_context.RmqConnectionParams.RmqPort} vhost='{_context.RmqConnectionParams.RmqVHost}'";
                _context.Logger.LogFatal(serr);
                _ipcClient.SendStop(CytaviaExitStatus.CantToSendRmqLogin, serr);
                _context.AlmReporter.WriteAlmReport(serr, AlmCategory.Rmq);
                _logger.LogFatal(serr);
                return CytaviaExitStatus.CantLoginToOe;
            }
            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.KilledByCancelled;
            }

            // The smart card certificate is used when a card is present and returns one;
            // otherwise, including when SmartCard is null, the context's UserCertificate is used.
            var certificate = _context.SmartCard?.GetX509Certificate2(false) ?? _context.UserCertificate;
            // The sender gets the context's main token, not _ct, so cancelling the internal source
            // does not stop it; the stop sequence calls StopRequest on it instead.
            _jaldenoSender = new JaldenoSender(_context.RunEnvironment, _context.StationId, _context.UserId,
                certificate, _rmqConventions, _rmqWrapper,
                _context.AlmReporter, _context.IsDontEncrypt, _context.Logger, _context.MainCancellationToken);

            // PrepareRmqRequestDispatcher binds _jaldenoSender methods, so the sender must exist
            // before this call.
            PrepareRmqRequestDispatcher();
            // Request consumption starts only after login, so no request reaches the sender before
            // the session exists.
            var res = await _rmqRequestDispatcher.ConsumeAsync().ConfigureAwait(false);
            if (res.Failure)
            {
                _logger.LogError($"{op} problem={res.Error}");
                _context.AlmReporter.WriteAlmReport(res.Error, AlmCategory.Rmq);
                return CytaviaExitStatus.CantConsumeRmqRequests;
            }
            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.KilledByCancelled;
            }
            res = await JaldenoReadyAsync().ConfigureAwait(false);
            if (res.Failure)
            {
                _logger.LogError($"{op} problem={res.Error}");
                _context.AlmReporter.WriteAlmReport(res.Error, AlmCategory.Rmq);
                return CytaviaExitStatus.CantReceiveJaldenoSVersion;
            }
            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.KilledByCancelled;
            }
            // Subscribed only after setup succeeds, so RmqConnected events published before this
            // point are not handled here; later ones rebuild the dispatcher through RmqReconnect.
            _subscriptions.Add(_messageHub.Subscribe<RmqConnected>(async m => await RmqReconnect()));
            if (_context.PingManagerEnabled)
            {
                // Idemo od sada raditi ping!
                _ipcClient.StartPingTask();
            }
            var exitReason = CytaviaExitStatus.Ok;
            var exitText = string.Empty;
            try
            {
                // Blocks this thread until CallCentreStopAsync sets _programEnd.
                _programEnd.WaitOne();
            }
            catch (CannotGetCertificateException cgcEx)
            {
                exitText = cgcEx.Message;
                exitReason = CytaviaExitStatus.KilledByCertificateException;
                _context.AlmReporter.WriteAlmReport(cgcEx, AlmCategory.Certificate);
                _logger.LogError(cgcEx.Message);
            }
            catch (SmartCardChangedException scEx) 
            {
                exitText = scEx.Message;
                exitReason = CytaviaExitStatus.KilledBySmartCardChanged;
                _context.AlmReporter.WriteAlmReport(scEx, AlmCategory.Certificate);
                _logger.LogError(scEx.Message);
            }
            catch (SmartCardException exScard)
            {
                exitText = exScard.Message;
                exitReason = CytaviaExitStatus.KilledByCertificateException;
                _context.AlmReporter.WriteAlmReport(exScard, AlmCategory.Certificate);
                _logger.LogException(op, exScard);
            }
            catch (OperationCanceledException oEx)
            {
                // A cancellation counts as a normal end, with status Ok.
                exitText = oEx.Message;
                exitReason = CytaviaExitStatus.Ok;
            }
            catch (Exception ex)
            {
                _context.AlmReporter.WriteAlmReport(ex, AlmCategory.JaldenoClient);
                exitReason = CytaviaExitStatus.KilledByException;
                // When an inner exception exists, its message becomes the exit text and it is the
                // one logged.
                if (ex.InnerException != null)
                {
                    exitText = ex.InnerException.Message;
                    _logger.LogException(op, ex.InnerException);
                }
                else
                {
                    exitText = ex.Message;
                    _logger.LogException(op, ex);
                }
            }
            // From here the shutdown runs on every path out of the wait: stop pinging, cancel
            // internal work, send the exit status to the parent, then log out if the bus is still
            // connected.
            _ipcClient.StopPingTaskRequest();
            //stop konektora i busa
            _internalTokenSource.Cancel();
            _ipcClient.SendStop(exitReason, exitText);
            //logoff
            if (_rmqConnector.IsConnected())
            {
                if ((await _rmqConnector.SendLogoutAsync().ConfigureAwait(false)).Failure)
                {
                    var e = "rmq not connected: cannot send Logout message";
                    _context.AlmReporter.WriteAlmReport(e, AlmCategory.Rmq);
                    _logger.LogInfo($"{op} {e}");
                }
            }
            else
            {
                var e = "rmq not connected: cannot send Logout message";
                _context.AlmReporter.WriteAlmReport(e, AlmCategory.Rmq);
                _logger.LogInfo($"{op} {e}");
            }

            // Set last so that CallCentreStopAsync, which waits up to 3 seconds on this event,
            // goes on only once logout and the IPC stop are done.
            _runFinished.Set();
            return exitReason;
        }

        /// <summary>
        /// Disposes only the dispatcher and keeps the wrapper (keepConnector true), then builds a
        /// new dispatcher bound to the same sender and consumes again. Any exception leads to a
        /// full quit and CantConnectToMessageServer.
        /// </summary>
        private async Task<CytaviaExitStatus> RmqReconnect()
        {
            string op = "CallCentre.RmqReconnect";
            try
            {
                if (_rmqRequestDispatcher != null)
                    DisposeBus(true);
                PrepareRmqRequestDispatcher();
                var rdres = await _rmqRequestDispatcher.ConsumeAsync().ConfigureAwait(false);
                if (rdres.Failure)
                {
                    _logger.LogError($"{op} problem={rdres.Error}");
                    _context.AlmReporter.WriteAlmReport(rdres.Error, AlmCategory.Rmq);
                    return CytaviaExitStatus.CantConsumeRmqRequests;
                }
                if (_ct.IsCancellationRequested)
                {
                    return CytaviaExitStatus.KilledByCancelled;
                }
            }
            catch (Exception e)
            {
                _logger.LogException(op, e);
                await QuitAsync();
                return CytaviaExitStatus.CantConnectToMessageServer;
            }
            return CytaviaExitStatus.Ok;
        }

        /// <summary>
        /// Skipped when WaitForJaldenoNotification is off. Otherwise it polls the sender every 200
        /// ms; with MaxTicksToWaitForWsia = 50 it checks up to 50 times, about 10.2 seconds
        /// counting the first sleep. It ends early on cancellation or when the context's
        /// CancelReason is not blank.
        /// </summary>
        private async Task<Result> JaldenoReadyAsync()
        {
            if (!_context.WaitForJaldenoNotification)
                return Result.Ok();

            string op = "CallCentre.JaldenoReadyAsync";

            Thread.Sleep(200);


            var limit = _context.MaxTicksToWaitForWsia;
            int ticks = 0;
            do
            {
                if (_jaldenoSender.IsJaldenoReady(true, out var jaldenoErrrorDescr))
                {
                    _logger.LogInfo($"{op} Dohvatio Jaldeno verziju, jaldeno ready.");
                    return Result.Ok();
                }
                Thread.Sleep(200);
                ticks++;
            } while (!_ct.IsCancellationRequested
                    && ticks < limit
                    && string.IsNullOrWhiteSpace(_context.CancelReason)
                    );

            //problem
            return Result.Fail($"{op} nema odgovora od Jaldeno: {_jaldenoSender.GetLastJaldenoNotifyText()}.");
        }

        /// <summary>
        /// Prima poruke iz drugih podsustava putem hub-a
        /// </summary>
        /// <param name="message"></param>
        private void Program_NeedRestart(NeedRestart message)
        {
            _logger.LogError($"{message.Reason}. Prekidam rad.");
            QuitAsync();
        }

        /// <summary>
        /// Handled like NeedRestart: a lost ping answer ends the session through QuitAsync.
        /// </summary>
        private void IpcClient_PingFailed(PingFailed message)
        {
            _logger.LogFatal("Nema odgovora na ping. Prekidam rad.");
            QuitAsync();
        }

        /// <summary>
        /// A null answer means no reply, and f is called until it returns non-null or the tries run
        /// out. With retries = 3 that is at most three calls; with 1 or less it is one call. The
        /// method only logs the outcome and gives the caller nothing back.
        /// </summary>
        private void SendIpcMessage(string msg, string op, Func<CytaviaAnswer> f, int retries = 3)
        {
            var ipcAnswer = f.Invoke();
            while (ipcAnswer == null && --retries > 0)
            {
                ipcAnswer = f.Invoke();
            }
            if (ipcAnswer == null)
            {
                _logger.LogError($"{op} nema odgovora na {msg} poruku !");
                return;
            }
            _logger.LogStatus($"{op} {msg} OK");
        }

        /// <summary>
        /// Only the "quit" message type acts; every other type is logged and ignored.
        /// </summary>
        private void IpcMessageServer_MessageReceived(CytaviaMessage message)
        {
            string op = "CallCentre.IpcMessageServer_MessageReceived";

            // Names the current thread after this operation, for the log.
            var tn = DefaultConfigSimple.SetDefaultCurrentThreadName(op);
            _logger.LogInfo($"{op} {message.MsgType}");
            if (message.MsgType == "quit")
            {
                QuitAsync();
                return;
            }
        }

        /// <summary>
        /// Builds the conventions and the wrapper, opens the bus and checks its health, then reads
        /// the user certificate, from the soft certificate or from the smart card depending on
        /// SmartCardType. The connector is created only when all of that succeeds, so on failure
        /// _rmqConnector stays unset.
        /// </summary>
        private async Task<Result> ConnectRmqAsync()
        {
            _logger.LogInfo($"Rmq server='{_context.RmqConnectionParams.RmqServer}' " 
                + $"port={_context.RmqConnectionParams.RmqPort} virtual host='{_context.RmqConnectionParams.RmqVHost}' user={_context.RmqConnectionParams.RmqUserName}");
            _rmqConventions = new RmqConventions(
                _context.StationId,
                _context.ApplicationName + "=" + _context.ApplicationVersion,
                _context.ApplicationVersion,
                _context.RunEnvironment, _context.UserId);

            _rmqWrapper = new RmqWrapper(_context, _rmqConventions, RemoteCertificateValidation, _messageHub);
            _rmqWrapper.OpenBus();
            var chRes = await _rmqWrapper.CheckHealthAsync();
            if (chRes.Failure) return chRes;
            var cert = _context.SmartCardType.IsSmartCardSoft() ? X509CertificateData.ReadCertificate(_context.UserCertificate) : X509CertificateData.ReadCertificate(_context.SmartCard);
            if (cert.Failure)
            {
                // Publishing NeedRestart also starts a quit through the Program_NeedRestart
                // subscription, besides the failure result returned here.
                _messageHub.Publish(new NeedRestart($"CallCentre.ConnectRmqAsync ne mogu pristupiti certifikatu {cert.Error}", true));
                return Result.Fail(cert.Error);
            }
            _rmqConnector = new RmqConnector(_context.UserId, cert.Value, _rmqConventions, _rmqWrapper, _messageHub, _logger);
            return Result.Ok();
        }

        /// <summary>
        /// Creates a new dispatcher on every call and binds its four request handlers to
        /// _jaldenoSender, so the sender must already exist. RmqReconnect calls it again after
        /// disposing the old dispatcher.
        /// </summary>
        private void PrepareRmqRequestDispatcher()
        {
            _rmqRequestDispatcher = new RmqRequestDispatcher(_rmqConventions,
                _rmqWrapper, _rmqConnector, _messageHub,
                _context.AlmReporter, _logger, _context.MainCancellationToken);
            _rmqRequestDispatcher.SetOnITI18Request(_jaldenoSender.SendJaldenoMessageITI18Async);
            _rmqRequestDispatcher.SetOnITI41Request(_jaldenoSender.SendJaldenoMessageITI41Async);
            _rmqRequestDispatcher.SetOnITI43Request(_jaldenoSender.SendJaldenoMessageITI43Async);
            _rmqRequestDispatcher.SetOnITI57Request(_jaldenoSender.SendJaldenoMessageITI57Async);
        }

        /// <summary>
        /// Čeka da završi obrada poručenih poruka koje su još u tijeku (čeka sa sColon timeout-om)
        /// 
        /// </summary>
        /// <returns></returns>
        private async Task WaitToReceiveWsResponseAsync(int maxWaitForWsResponse)
        {
            string op = "CallCentre.WaitToReceiveWsResponseAsync";

            TimeSpan ignoreOlderThan = new TimeSpan(0, 10, 0);
            if (maxWaitForWsResponse == 0)
            {
                _logger.LogInfo($"{op} ignoriram odgovore Najsa jer je maxWaitForWsResponse={maxWaitForWsResponse}.");
                return;
            }

            DateTime start = DateTime.UtcNow;
            while (true)
            {
                var communication = _jaldenoSender.GetMessageInProcess();
                if (communication.Count < 1)
                {
                    _logger.LogInfo($"{op} svi odgovori Jaldeno servisa su primljeni.");
                    return;
                }
                var now = DateTime.UtcNow;
                TimeSpan oldestRequest = TimeSpan.Zero;
                DateTime oldest = DateTime.MaxValue;
                foreach (var item in communication)
                {
                    if (now - item.Value > ignoreOlderThan)
                    {
                        _logger.LogInfo($"{op} ignoriram message serverId={item.Key} (poslana na server {item.Value})");
                    }
                    else if (item.Value < oldest)
                    {
                        oldest = item.Value;
                        oldestRequest = now - oldest;
                    }
                }

                // If every tracked request was older than 10 minutes, oldestRequest stays zero and
                // the wait counts as done.
                if (oldestRequest <= TimeSpan.Zero)
                {
                    _logger.LogInfo($"{op} svi odgovori Najsa servisa su primljeni.");
                    return;
                }

                if (DateTime.UtcNow - start > ignoreOlderThan)
                {
                    _logger.LogInfo($"{op} isteklo je vrijeme za odgovore Najsa servisa od {(long)ignoreOlderThan.TotalMilliseconds}ms.");
                    return;
                }
                //ovako je zaokruženo na koliko čekati pa nema signaliziranja!
                var wait = (int)Math.Min(oldestRequest.TotalMilliseconds, 5000);
                if (maxWaitForWsResponse > 0)
                {
                    var ticksNow = (DateTime.UtcNow - start);
                    var timeLeft = maxWaitForWsResponse - (int)ticksNow.TotalMilliseconds;
                    if (timeLeft < 1)
                    {
                        _logger.LogInfo($"{op} isteklo je vrijeme za odgovore Najsa servisa od {maxWaitForWsResponse}ms.");
                        return;
                    }
                    wait = Math.Min(timeLeft, wait);
                }
                await Task.Delay(wait).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Prekida rad Call Centra.
        /// Prekida primanje novih zahtjeva
        /// Čeka da završi obrada poručenih poruka koje su još u tijeku (čeka sa sColon timeout-om)
        /// </summary>
        public async Task CallCentreStopAsync(int maxWaitForJaldenoResponse = 500)
        {
            if (_stopStarted)
            {
                return;
            }
            _stopStarted = true;
            _logger.LogDebug("CallCentreStopAsync started.");
            //nema vracanja na consume poruka
            _internalTokenSource.Cancel();
            _ipcClient.StopPingTaskRequest();
            _jaldenoSender?.StopRequest();
            DisposeBus(true);//prekid Rmq consume
            // Waiting is skipped when the sender was never created, because no requests can be
            // pending.
            if (_jaldenoSender != null)
                await WaitToReceiveWsResponseAsync(maxWaitForJaldenoResponse).ConfigureAwait(false);
            // This releases CallCentreRunAsync's WaitOne, which then logs out over the wrapper
            // kept above.
            _programEnd.Set();  //izlazak iz cijele aplikacije
            //čekam da se završi run i da se vrati izlazna vrijednost
            _runFinished.WaitOne(3000);
            if (_jaldenoSender != null)
                LogOperationStats.Log<JaldenoRequest>(_logger, _jaldenoSender.GetMessageStats(), "Poruka");
            // Cancels the context's main token with no delay, which also cancels _ct through the
            // link.
            _context.MainCancel(TimeSpan.Zero);
        }

        /// <summary>
        /// Unutarnji stop poziva i vanjski i interni.
        /// keepConnectorIsUsed - ako se koristi gađanje poruka na ostali dio programa i treba zadržati konektor (kod reinita timer na interno zatvaranje)
        /// </summary>
        private void DisposeBus(bool keepConnector = false)
        {
            _rmqRequestDispatcher?.GuardedDispose();
            _rmqRequestDispatcher = null;
            if (!keepConnector)
            {
                _rmqWrapper?.GuardedDispose();
                _rmqWrapper = null;
            }
        }

        #region Dispose 
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once, guarded by _disposed. The sender is disposed first, then every hub
        /// subscription is removed, then the dispatcher and the wrapper, the hub, the IPC server,
        /// both events and the internal token source.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _jaldenoSender?.GuardedDispose();
            foreach (var item in _subscriptions)
            {
                _messageHub.Unsubscribe(item);
            }
            DisposeBus();
            _messageHub?.GuardedDispose();

            _ipcServer?.GuardedDispose();
            _ipcServer = null;

            _programEnd.GuardedDispose();
            _runFinished.GuardedDispose();
            _internalTokenSource?.GuardedDispose();

            _disposed = true;
        }
        #endregion
    }
}
