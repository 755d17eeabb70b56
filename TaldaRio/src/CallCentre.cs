/*
 * Runs one session of an agent that links a RabbitMQ bus to the CEZIH web service. It connects to
 * the bus, builds the signing, upload and response components, wires them into the connector's
 * callbacks, and then blocks until a stop is signalled. The components talk through one in-process
 * MessageHub, and the handlers here forward file and request events to the IPC client as Cytavia
 * events. ConnectRmqAsync must run before PrepareRun, because the connector and ack sender it
 * creates are passed into the later components. Shutdown is coordinated by a linked cancellation
 * token and two ManualResetEvents shared by CallCentreStop and the run methods.
 */
using Pelneto.CytaviaEvent;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.CezihSupport;
using Pelneto.Exceptions;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.InternalMessages;
using Pelneto.IpcClient;
using Pelneto.Log;
using Pelneto.Security;
using Pelneto.Signature;
using Pelneto.Util;
using FenmeNexWs;
using TaldaRio.FileFilter;
using TaldaRio.Infrastructure;
using TaldaRio.Infrastructure.Rabbit;
using TaldaRio.RacIzv;
using TaldaRio.StartUp;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.CezihWebServices;
using Pelneto.Ipc;

namespace TaldaRio
{
    public partial class CallCentre : ICallCentre, IDisposable
    {
        /// <summary>
        /// Hub shared by every component built here; each subscription id is kept in _subscriptions
        /// so Dispose can remove it again.
        /// </summary>
        private readonly IMessageHub _messageHub;
        private readonly IFenmeNexWsContext _context;
        private readonly ILogger _logger;
        private readonly List<Guid> _subscriptions;
        /// <summary>
        /// Computed once in the constructor from the context's own NetMQ address through IpcHelper.
        /// </summary>
        private readonly int _ipcPreferedPort;

        /// <summary>
        /// These fields stay mutable because RmqReconnect rebuilds the response sender, the file
        /// sender and the RacIzv call centre while keeping the connector, wrapper and request
        /// receiver.
        /// </summary>
        private IIpcClient _ipcClient;
        private IIpcServer _ipcServer;
        private IRmqConventions _rmqConventions;
        private IRmqAckSender _rmqAckSender;
        private IRmqWrapper _rmqWrapper;
        /// <summary>
        /// Set only by ConnectRmqAsync and kept across reconnects (DisposeBus with keepConnector);
        /// it is released only when Dispose calls DisposeBus without that flag.
        /// </summary>
        private IRmqConnector _rmqConnector;
        private IDigitalSignature _signatureProvider;
        private IToCezihWsFileSender _toCezihWsFileSender;
        private IRmqResponseSender _rmqResponseSender;
        private IRmqRequestReceiver _rmqRequestReceiver;
        private ICezihWsProxy _cezihWsProxy;
        private IRacIzvCallCentre _racIzvCallCentre;
        /// <summary>
        /// The same validator checks HTTPS peers through ServicePointManager and is also handed to
        /// the RabbitMQ wrapper through RemoteCertificateValidation.
        /// </summary>
        private readonly CertificateValidator _certificateValidator;

        private readonly ManualResetEvent _programEnd; // signaliziram Run metodama kada mogu zavrsiti
        private readonly ManualResetEvent _runFinished; // Run metode zavrsile, WM_QUIT se posalje mainu
        private bool _disposed;

        /// <summary>
        /// Linked token that fires when either the context's main token or the internal source is
        /// cancelled; every start-up step checks it before continuing.
        /// </summary>
        private readonly CancellationToken _ct;
        private readonly CancellationTokenSource _internalTokenSource;

        /// <summary>
        /// Lets repeated stop requests return early; volatile because stops can arrive from hub
        /// handlers, IPC messages and pool threads.
        /// </summary>
        private volatile bool _stopStarted;

        public CallCentre(IFenmeNexWsContext context)
        {
            Preconditions.CheckNotNull(context, nameof(context));
            _context = context;
            _logger = context.Logger;
            _internalTokenSource = new CancellationTokenSource();
            // Linking lets QuitAsync and the run methods cancel this instance's work without
            // cancelling the main token; cancelling the main token still stops everything here.
            _ct = CancellationTokenSource.CreateLinkedTokenSource(_context.MainCancellationToken, _internalTokenSource.Token).Token;
            _messageHub = new MessageHub();
            _subscriptions = new List<Guid>();
            _ipcPreferedPort = IpcHelper.GetPreferedPort(context.MyNetMqAddress);
            _programEnd = new ManualResetEvent(false);
            _runFinished = new ManualResetEvent(false);
            _certificateValidator = CertificateValidator.CreateCezihOk();
            // This registers a process-wide callback, so every HTTPS connection made through
            // ServicePointManager in the process is checked by this instance's validator.
            ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidation;
        }

        /// <summary>
        /// Ovu metodu pozove .net prije izgradnje SSL sesije
        /// </summary>
        /// <returns>false zbog CERT_UNTRUSTED da bi se zvalo HTTP ERROR/SEND_FAILURE</returns>
        private bool RemoteCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // The validator returns a Result; a failure carries the reason used both in the ALM
            // report and in the log.
            Result r = _certificateValidator.IsValid(certificate,chain,sslPolicyErrors);
            if (r.Failure)
            {
                string more = $"Certificate issuer: {certificate.Issuer} subject: {certificate.Subject} Errors: {sslPolicyErrors}";
                // Untrusted peers are reported under AlmCategory.TlsUntrusted with
                // ReportAndNotify, with issuer, subject and policy errors as extra detail.
                _context.AlmReporter.WriteAlmReport(r.Error, AlmCategory.TlsUntrusted, "", "", more, default(DateTimeOffset), null, AlmReportEnum.ReportAndNotify);
                _logger.LogError("RemoteCertificateValidation Error=" + r.Error + "\n" + more);
                // Returning false aborts the TLS handshake, so the calling HTTP request fails
                // instead of talking to an unverified server.
                return false;
            }
            _logger.LogDebug("RemoteCertificateValidation OK, issuer=" + certificate.Issuer + " subject=" + certificate.Subject);
            return true;
        }

        private async Task QuitAsync()
        {
            // Cancelling first makes any start-up step still running see _ct as cancelled.
            // CallCentreStop then runs on a pool thread because it can block for up to 3 seconds
            // waiting on _runFinished.
            _internalTokenSource.Cancel();
            await Task.Run(
                () =>
                {
                    CallCentreStop();
                }).ConfigureAwait(false);
        }

        [SuppressMessage("Style", "IDE1069:Base pojednostavljenja kandidata", Justification = "<Pending>")]
        public async Task<CytaviaExitStatus> CallCentreRunAsync()
        {
            var op = nameof(CallCentre) + "." + nameof(CallCentreRunAsync);
            _logger.LogInfo(op + " userId=" + _context.UserId);
            // IPC is started first so that _ipcClient exists for the SendStop calls on every exit
            // path below.
            StartIpc(op);
            // ConnectRmqAsync publishes NeedRestart when the certificate cannot be read, so this
            // subscription has to exist before the bus is connected.
            _subscriptions.Add(_messageHub.Subscribe<NeedRestart>(Program_NeedRestart));

            // Bus
            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.Stopped;
            }
            // Creates the wrapper, connector and ack sender; on failure the connector and ack
            // sender stay null and the run returns at once.
            var busResult =
                await ConnectRmqAsync();
            if (busResult.Failure)
            {
                // The bus failure is reported both to the IPC peer and to ALM, with server, port
                // and vhost in the ALM text.
                _ipcClient.SendStop(CytaviaExitStatus.RabbitMqInitProblem, busResult.Error);
                _context.AlmReporter.WriteAlmReport(op + " " + busResult.Error + " " +
                                                    _context.RmqConnectionParams.RmqServer + ":" +
                                          _context.RmqConnectionParams.RmqPort +
                                          " vhost='" + _context.RmqConnectionParams.RmqVHost + "'", AlmCategory.ProblemConnectingToBus);
                return CytaviaExitStatus.RabbitMqInitProblem;
            }
            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.Stopped;
            }
            // Exceptions from the normal run are mapped to exit statuses: a smart card change,
            // other smart card errors, and anything else as ExceptionCaught.
            CytaviaExitStatus rc = CytaviaExitStatus.Ok;
            string exitNote = string.Empty;
            try
            {
                rc = await RunNormalModeAsync().ConfigureAwait(false);
            }
            catch (SmartCardChangedException smChanged)
            {
                exitNote = smChanged.Message;
                rc = CytaviaExitStatus.SmartCardChanged;
                _logger.LogError(smChanged.Message);
            }
            catch (SmartCardException sme)
            {
                exitNote = sme.Message;
                rc = CytaviaExitStatus.SmartCardError;
                _logger.LogException(op, sme);
            }
            catch (Exception e)
            {
                rc = CytaviaExitStatus.ExceptionCaught;
                // For a wrapping exception, the inner exception's message becomes the exit note
                // and only the inner exception is logged.
                if (e.InnerException != null)
                {
                    exitNote = e.InnerException.Message;
                    _logger.LogException(op, e.InnerException);
                }
                else
                {
                    exitNote = e.Message;
                    _logger.LogException(op, e);
                }
            }
            // Whatever the outcome, the run cancels its own work, reports the final status over
            // IPC, and then sets _runFinished so a CallCentreStop waiting on it can continue.
            _internalTokenSource.Cancel();
            _ipcClient.SendStop(rc, exitNote);
            _runFinished.Set();
            return rc;
        }
        
        /// <summary>
        /// Builds the signer, the web service proxy, the file sender and the request receiver in
        /// dependency order, then registers hub subscriptions and connector callbacks. It expects
        /// ConnectRmqAsync to have set _rmqConnector and _rmqAckSender.
        /// </summary>
        private CytaviaExitStatus PrepareRun()
        {
            // digitalni potpisi
            _signatureProvider = new Pkcs7Signature(_logger, _context.MainCancellationToken);
            
            // With a smart card configured, signing uses the card; otherwise it uses the user
            // certificate from the context.
            if (_context.SmartCardType != SmartCardType.None)
            {
                _signatureProvider.Prepare(_context.SmartCard);
            }
            else
            {
                _signatureProvider.Prepare(_context.UserCertificate);
            }

            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.Stopped;
            }

            // ws klijent za poruke prema OE
            var cezihWsClient = new CezihWsClient(
                _context.CachePath,
                _logger,
                _context.CezihWsUri,
                _context.CezihWsTimeout,
                _context.SmartCard?.GetX509Certificate() ?? _context.UserCertificate,
                internetTransferSpeed: _context.InternetTransferSpeed);
            // The proxy publishes SentMessageToCezihWs on the hub, and
            // CezihWsProxy_SentMessagetoCezihWs turns that into an IPC event.
            _cezihWsProxy = new CezihWsProxy(_context.StationId, cezihWsClient, _messageHub);

            // The file sender joins received parts and signs them, then calls UploadFile2cws,
            // which performs the upload and sends the response on the bus.
            _toCezihWsFileSender = new ToCezihWsFileSender(
                _messageHub,
                _signatureProvider,
                new FilePartsJoiner(_logger),
                UploadFile2cws,
                _rmqConnector,
                _logger,
                _context.AlmReporter,
                _context.MainCancellationToken
                );

            // Files announced by the bus reach the file sender through EnqueueFileTask;
            // RmqReconnect later repoints this delegate to a new sender.
            _rmqRequestReceiver = new RmqRequestReceiver(
                _context.UserId,
                _context.CachePath,
                _toCezihWsFileSender.EnqueueFileTask,
                _rmqAckSender,
                _logger,
                _context.AlmReporter,
                _messageHub
                );

            // RacIzv needs the IPC client, connector and ack sender that already exist; its
            // storage preparation can end the run with its own status.
            var r = PrepareRacIzv();
            if (r != CytaviaExitStatus.Ok)
            {
                return r;
            }

            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.Stopped;
            }

            _subscriptions.Add(_messageHub.Subscribe<SentFileToOe>(RmqFileSender_SentFileToOe));
            _subscriptions.Add(_messageHub.Subscribe<ReceivedFileFromOe>(RmqFileReceiver_ReceivedFileFromOe));
            _subscriptions.Add(_messageHub.Subscribe<SentMessageToCezihWs>(CezihWsProxy_SentMessagetoCezihWs));
            // A QuitRequest on the hub stops the whole program through the same path as an IPC
            // quit message.
            _subscriptions.Add(_messageHub.Subscribe<QuitRequest>(m =>
            {
                CallCentreStop();
            }));
            _subscriptions.Add(_messageHub.Subscribe<RacIzvReady>(m =>
               {
                   RacIzvReady();
               }));

            // The response sender must exist before the connector's callbacks are set. Incoming
            // web service requests go to the proxy, file header and content messages go to the
            // request receiver, and send-file-to-OE requests go to SendFile2oe.
            PrepareRmqResponseSender();
            _rmqConnector.SetCezihWsRequestAction(_cezihWsProxy.Exec);
            _rmqConnector.SetOeFileHeaderAction(_rmqRequestReceiver.RequestHeaderAction);
            _rmqConnector.SetOeFileContentAction(_rmqRequestReceiver.RequestContentAction);
            _rmqConnector.RegisterSendFile2oeAction(SendFile2oe);
            return CytaviaExitStatus.Ok;
        }

        /// <summary>
        /// Also called from RmqReconnect: it builds a new response sender and repoints the kept
        /// connector's ack callbacks to it, so acks never reach a disposed sender.
        /// </summary>
        private void PrepareRmqResponseSender()
        {
            _rmqResponseSender = new RmqResponseSender(
                _context.StationId,
                _rmqConventions,
                new FileSplitter(_logger),
                _rmqConnector,
                _logger,
                _context.AlmReporter,
                _messageHub,
                _context.MainCancellationToken
                );
            _rmqConnector.SetCezihWsFileHeaderAckAction(_rmqResponseSender.CezihWsFileHeaderAckAction);
            _rmqConnector.SetCezihWsFileContentAckAction(_rmqResponseSender.CezihWsFileContentAckAction);
        }

        private CytaviaExitStatus PrepareRacIzv()
        {
            // A new instance is created on each call, so after a reconnect the old one has to be
            // disposed first (DisposeBus does this).
            _racIzvCallCentre = new RacIzvCallCentre(_context,_messageHub, _ipcClient,_rmqConnector,_rmqAckSender);
            return _racIzvCallCentre.PrepareStorage();
        }

        /// <summary>
        /// Order: prepare, start both senders, start consuming, log in, start RacIzv recovery and
        /// run RacIzv, optionally start pinging, then block until stopped. Cancellation is checked
        /// between steps and returns Stopped.
        /// </summary>
        private async Task<CytaviaExitStatus> RunNormalModeAsync()
        {
            var op = nameof(CallCentre) + "." + nameof(RunNormalModeAsync);
            var r = PrepareRun();
            if (r != CytaviaExitStatus.Ok)
            {
                _logger.LogError($"{op} problem={r}");
                return r;
            }

            // pokreni mensagere
            _rmqResponseSender.Run();
            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.Stopped;
            }

            _toCezihWsFileSender.Run();
            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.Stopped;
            }

            // Consuming starts before the login message is sent; if either fails, the run ends
            // with a RabbitMQ status.
            var crO = _rmqConnector.Consume();
            if (crO.Failure)
            {
                _logger.LogError(op + " problem=" + crO.Error);
                return CytaviaExitStatus.RabbitMqInitProblem;
            }
            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.Stopped;
            }
            var connectionResult = _rmqConnector.SendLogin();
            if (connectionResult.Failure)
            {
                var err = $"{op} {"ne mogu se logirati na oe"} {_context.RmqConnectionParams.RmqServer}:{_context.RmqConnectionParams.RmqPort} vhost='{_context.RmqConnectionParams.RmqVHost}'";
                _logger.LogFatal(err);
                // Unlike other failures, a failed login also sends the stop over IPC and writes an
                // ALM report here; the caller sends a second stop afterwards.
                _ipcClient.SendStop(CytaviaExitStatus.RabbitMqError, connectionResult.Error);
                _context.AlmReporter.WriteAlmReport(err, AlmCategory.ProblemConnectingToBus);
                return CytaviaExitStatus.RabbitMqError;
            }

            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.Stopped;
            }

            _racIzvCallCentre.StartRecovery();

            await _racIzvCallCentre.RunRacIzv().ConfigureAwait(false);

            if (_ct.IsCancellationRequested)
            {
                return CytaviaExitStatus.Stopped;
            }

            if (_context.PingManagerEnabled)
            {
                _ipcClient.StartPingTask();
            }

            // Subscribed only after the first RacIzv run, so RmqConnected events published during
            // start-up do not trigger a rebuild; each later event runs RmqReconnect.
            _subscriptions.Add(
                _messageHub.Subscribe<RmqConnected>(
                async(m) =>
                {
                    await RmqReconnect();
                }));

            var rc = CytaviaExitStatus.Ok;
            try
            {
                // Blocks this thread until CallCentreStop sets _programEnd. The catches map
                // exceptions from this wait to exit statuses, with cancellation counted as a
                // normal end.
                _programEnd.WaitOne(); // cekaj da se signalizira prekid rada
            }
            catch (CannotGetCertificateException e)
            {
                _logger.LogException(op, e);
                rc = CytaviaExitStatus.SmartCardError;
            }
            catch (SmartCardChangedException smChanged)
            {
                rc = CytaviaExitStatus.SmartCardChanged;
                _logger.LogError(smChanged.Message);
            }
            catch (SmartCardException ex)
            {
                _logger.LogException(op, ex);
                rc = CytaviaExitStatus.SmartCardError;
            }
            catch (OperationCanceledException ex)
            {
                _logger.LogException(op, ex);
                rc = CytaviaExitStatus.Ok;
            }

            // zatvaranje aplikacije
            _ipcClient.StopPingTaskRequest();
            // Ping stops first and internal work is cancelled before statistics and logout, so no
            // new work starts while the session closes.
            _internalTokenSource.Cancel();

            // log statistike cezih calls
            try
            {
                // Statistics logging is wrapped in its own try so that a failure here cannot
                // prevent the logout below.
                LogOperationStats.Log(_logger, _cezihWsProxy.GetMessageStats(), "Poruka");
            }
            catch(Exception e) 
            {
                _logger.LogException(op + " LogStats", e);
            }

            // Logout failure is only logged; it does not change the returned status.
            if (_rmqConnector.SendLogout().Failure)
            {
                _logger.LogInfo(op + " rmq not connected: cannot send Logout message");
            }
            return rc;
        }

        /// <summary>
        /// Builds the event text from the operation name plus any parameters in parentheses, e.g.
        /// Op "UploadFile" with Params "a.xml" gives "UploadFile(a.xml)"; a blank Params leaves
        /// just "UploadFile".
        /// </summary>
        private void CezihWsProxy_SentMessagetoCezihWs(SentMessageToCezihWs message)
        {
            var par = message.Op;
            if (!string.IsNullOrWhiteSpace(message.Params))
            {
                par += "(" + message.Params + ")";
            }
            _ipcClient.SendCytaviaEvent(CytaviaEventCategory.Operation,
                CytaviaEventType.CezihWsRequest,
                DateTime.UtcNow,
                message.Last,
                CytaviaExitStatus.Ok,
                par,
                string.Empty,
                "UserId=" + message.UserId,
                message.Id);
        }

        /// <summary>
        /// Reports a file received from OE as an IPC event, with the file name in the first
        /// parameter and the user id in the note.
        /// </summary>
        private void RmqFileReceiver_ReceivedFileFromOe(ReceivedFileFromOe message)
        {
            _ipcClient.SendCytaviaEvent(
                CytaviaEventCategory.Operation,
                CytaviaEventType.CezihWsReceiveFromOe,
                DateTime.UtcNow,
                message.Last,
                CytaviaExitStatus.Ok,
                message.FileName, //p1
                string.Empty, // p2
                "UserId=" + message.UserId,
                message.Id);
        }

        /// <summary>
        /// Counterpart of the receive handler, reporting files sent to OE with the same field
        /// layout.
        /// </summary>
        private void RmqFileSender_SentFileToOe(SentFileToOe message)
        {
            _ipcClient.SendCytaviaEvent(
                CytaviaEventCategory.Operation,
                CytaviaEventType.CezihWsSendToOe,
                DateTime.UtcNow,
                message.Last,
                CytaviaExitStatus.Ok,
                message.FileName, // p1
                string.Empty, // p2
                "UserId=" + message.UserId,
                message.Id);
        }

        /// <summary>
        /// Queues a response only when ErrorCode is exactly "ok". The response file name comes from
        /// result.Result, is sent in 1024-size parts and is hashed with SHA-512. Any other code
        /// returns false without queueing.
        /// </summary>
        private bool SendFile2oe(CezihWsResponse result)
        {
            if(result.ErrorCode== "ok")
            {
                return _rmqResponseSender.EnqueueResponse(new ToOeResponse
                {
                    Id = Guid.NewGuid().ToString(),
                    UserId = _context.UserId,
                    DataHashType = Pelneto.Hash.HashType.Sha512,
                    FileName = result.Result,
                    PartSize = 1024
                });
            }
            return false;
        }

        /// <summary>
        /// This callback gets always called and has all the responsibility to handle an error
        /// </summary>
        private Result UploadFile2cws(Oe2CezihRequest fileData)
        {
            // A non-blank ActualFileName wins; otherwise the name assembled from the received
            // parts is uploaded.
            var fileName = string.IsNullOrWhiteSpace(fileData.ActualFileName) ? fileData.AssembledFileName : fileData.ActualFileName;

            var cwsRequest = new CezihWsRequest
            {
                Id = fileData.Id,
                UserId = fileData.UserId,
                CurrentTs = DateTimeHelper.PyIsoDateTime(fileData.RequestTs),
                Op = "UploadFile",
                Params = fileName,
            };
            // The proxy result, successful or not, is always forwarded on the bus, and the
            // connector's send Result is what the file sender sees.
            var result = _cezihWsProxy.Exec(cwsRequest);
            return _rmqConnector.SendCezihWsResponse(result);
        }

        /// <summary>
        /// Called on RAC recovery when a new RmqConnected was sent. Creates new services and reruns recovery and rmq message consuming.
        /// </summary>
        private async Task<CytaviaExitStatus> RmqReconnect()
        {
            // Rebuilds everything except the connector, wrapper, request receiver and signer, then
            // restarts the senders and RacIzv recovery. Any exception ends the whole program
            // through QuitAsync.
            var op = nameof(CallCentre) + "." + nameof(RmqReconnect);
            try
            {
                // keepConnector preserves the live connection that raised RmqConnected, while the
                // old senders and RacIzv instance are disposed and set to null.
                if (_racIzvCallCentre != null)
                {
                    // prekini sve aktivnosti
                    DisposeBus(keepConnector:true);
                }

                // Reconnect-time RacIzv failures are reported as RecoveryRunError regardless of
                // the status PrepareRacIzv returned.
                var eRacIzv = PrepareRacIzv();
                if (eRacIzv != CytaviaExitStatus.Ok)
                {
                    return CytaviaExitStatus.RecoveryRunError;
                }

                PrepareRmqResponseSender();
                _toCezihWsFileSender = new ToCezihWsFileSender(
                    _messageHub,
                    _signatureProvider,
                    new FilePartsJoiner(_logger),
                    UploadFile2cws,
                    _rmqConnector,
                    _logger,
                    _context.AlmReporter,
                    _context.MainCancellationToken
                );
                // The existing receiver keeps its registration on the connector and only gets the
                // new sender's enqueue delegate.
                _rmqRequestReceiver.SetEnqueueSignAction(_toCezihWsFileSender.EnqueueFileTask); // sad mogu adaptirati nove primatelje poruka

                // pokreni mensagere
                _rmqResponseSender.Run();
                _toCezihWsFileSender.Run();                
                if (_ct.IsCancellationRequested)
                {
                    return CytaviaExitStatus.Stopped;
                }

                // pokreni vlastitu recovery
                _racIzvCallCentre.StartRecovery();
                await _racIzvCallCentre.RunRacIzv().ConfigureAwait(false);
                if (_ct.IsCancellationRequested)
                {
                    return CytaviaExitStatus.Stopped;
                }
            }
            catch(Exception e)
            {
                _logger.LogException(op, e);
                await QuitAsync();
                return CytaviaExitStatus.RabbitMqInitProblem;
            }
            return CytaviaExitStatus.Ok;
        }

        /// <summary>
        /// Handles NeedRestart, including the one ConnectRmqAsync publishes when the certificate
        /// cannot be read.
        /// </summary>
        private void Program_NeedRestart(NeedRestart message)
        {
            _logger.LogError(message.Reason + ". Prekidam rad.");
            QuitAsync();
        }

        private void IpcClient_PingFailed(PingFailed message)
        {
            _logger.LogFatal("Nema odgovora na ping. Prekidam rad.");
            _ = QuitAsync();
        }

        /// <summary>
        /// Calls f up to retries times in total until it returns non-null: with retries=3 the calls
        /// happen at retry counts 3, 2 and 1; with 1 or less, f runs once.
        /// </summary>
        private void SendIpcMessage(string msg, string op, Func<CytaviaAnswer> f, int retries=3)
        {
            var response = f();
            while (response is null && (--retries > 0))
            {
                response = f();
            }

            if (response is null)
            {
                _logger.LogError(op + " nema odgovora na " + msg + " poruku !");
            }
            else
            {
                _logger.LogStatus(op + " " + msg + " OK");
            }
        }

        /// <summary>
        /// Only the "quit" message type acts; every other type is just logged.
        /// </summary>
        private void IpcMessageServer_MessageReceived(CytaviaMessage message)
        {
            var op = "CallCentre.IpcMessageServer_MessageReceived";
            DefaultConfigSimple.SetDefaultCurrentThreadName(op);
            _logger.LogInfo(op + " " + message.MsgType);
            if (message.MsgType == "quit")
            {
                _ = QuitAsync();
            }
        }

        /// <summary>
        /// Builds conventions (application given as "name=version"), wrapper and health check, then
        /// reads the certificate. The connector and ack sender are created only when all of these
        /// succeed.
        /// </summary>
        private async Task<Result> ConnectRmqAsync()
        {
            _logger.LogInfo($"Rmq server='{_context.RmqConnectionParams.RmqServer}' port={_context.RmqConnectionParams.RmqPort} virtual host='{_context.RmqConnectionParams.RmqVHost}' user={_context.RmqConnectionParams.RmqUserName}");
            _rmqConventions = new RmqConventions(_context.StationId,$"{_context.ApplicationName}={_context.ApplicationVersion}",_context.RunEnvironment,_context.UserId);
            _rmqWrapper = new RmqWrapper(_context, _rmqConventions, RemoteCertificateValidation, _messageHub);
            _rmqWrapper.OpenBus();
            var cres = await _rmqWrapper.CheckHealthAsync();
            if (cres.Failure)
            {
                return cres;
            }

            // The certificate source follows the same smart card / user certificate choice that
            // PrepareRun uses for signing.
            Result<X509CertificateData> certResult =  _context.SmartCardType != SmartCardType.None ? X509CertificateData.ReadCertificate(_context.SmartCard) :  X509CertificateData.ReadCertificate(_context.UserCertificate);
            if (certResult.Failure)
            {
                // Besides returning the failure, it publishes NeedRestart, which triggers
                // QuitAsync through the handler subscribed in CallCentreRunAsync.
                _messageHub.Publish(new NeedRestart("CallCentre.ConnectRmqAsync ne mogu pristupiti certifikatu "+certResult.Error, true));                
                return Result.Fail(certResult.Error);
            }

            _rmqConnector = new RmqConnector(_context.UserId, certResult.Value, _rmqConventions, _rmqWrapper, _messageHub, _logger, _context.MainCancellationToken);
            _rmqAckSender = new RmqAckSender(_rmqConventions, _rmqWrapper, _logger);
            return Result.Ok();
        }

        /// <summary>
        /// Stops pinging, disposes the senders and RacIzv while keeping the connection, and
        /// releases the wait in RunNormalModeAsync. It then waits up to 3000 ms for the run to
        /// report its status before cancelling the main token.
        /// </summary>
        public void CallCentreStop()
        {
            if (_stopStarted)
            {
                return;
            }
            _stopStarted = true;
            _logger.LogDebug($"{nameof(CallCentreStop)} started.");
            _ipcClient.StopPingTaskRequest();
            DisposeBus(keepConnector:true);
            _programEnd.Set();
            _runFinished.WaitOne(3000);
            _context.MainCancel();
        }

        /// <summary>
        /// Senders and RacIzv are disposed before the connector and wrapper that they use. Each
        /// field is set to null after disposal, so repeated calls skip anything already released.
        /// </summary>
        private void DisposeBus(bool keepConnector=false)
        {
            _toCezihWsFileSender?.GuardedDispose();
            _toCezihWsFileSender = null;
            _rmqResponseSender?.GuardedDispose();
            _rmqResponseSender = null;
            _racIzvCallCentre?.GuardedDispose();
            _racIzvCallCentre = null;

            if (!keepConnector)
            {
                if (_rmqConnector != null)
                {
                    _rmqConnector.GuardedDispose();
                    _rmqConnector = null;
                }
                _rmqWrapper?.GuardedDispose(); // mora biti u zadnje
                _rmqWrapper = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unlike CallCentreStop, this also disposes the connector and wrapper, then the hub, IPC
        /// server, wait handles and token source.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(_disposed)
            {
                return;
            }

            foreach (var subscription in _subscriptions)
            {
                _messageHub.Unsubscribe(subscription);
            }
            DisposeBus();
            _messageHub.GuardedDispose();
            _ipcServer?.GuardedDispose();
            _ipcServer = null;
            _programEnd.GuardedDispose();
            _runFinished.GuardedDispose();
            _internalTokenSource.GuardedDispose();
            _disposed = true;
        }
    }
}
