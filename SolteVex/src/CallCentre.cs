/*
 * Runs one signing session: it validates server certificates, starts IPC, connects to RabbitMQ
 * with the user's certificate or smart card, wires a request receiver, sign controller and
 * response sender onto the connector, then blocks until told to stop. RunAsync drives start-up,
 * and a quit, restart or cancellation between steps makes it return early. Stopping goes through
 * CallCentreStop, which releases the blocked run thread via _programEnd and waits briefly on
 * _runFinished. The internal message hub links the parts: components publish NeedRestart,
 * QuitRequest and file events, and CallCentre turns them into IPC events or a shutdown. Dispose
 * removes the hub subscriptions and tears down the bus and IPC server.
 */
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.CezihSupport;
using Pelneto.Exceptions;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.InternalMessages;
using Pelneto.Ipc;
using Pelneto.IpcClient;
using Pelneto.Log;
using Pelneto.Security;
using Pelneto.Signature;
using SolteVex.Infrastructure;
using SolteVex.Infrastructure.RabbitMq;
using SolteVex.Signature;
using SolteVex.StartUp;
using Easy.MessageHub;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Pelneto.CytaviaEvent;
using System.Collections.Concurrent;

namespace SolteVex
{
    public partial class CallCentre : ICallCentre, IDisposable
    {
        #region Fields
        
        private readonly ISolteVexContext _context;
        private readonly ILogger _logger;
        private readonly IMessageHub _messageHub;
        /// <summary>
        /// Tokens returned by every _messageHub.Subscribe call; Dispose walks this list to
        /// unsubscribe before the hub itself is disposed.
        /// </summary>
        private readonly List<Guid> _subscriptions;
        private readonly int _ipcPreferedPort;
        /// <summary>
        /// Stays unsignalled while the session runs; RunNormalMode blocks on it and CallCentreStop
        /// sets it to let the run thread fall through to logout.
        /// </summary>
        private readonly ManualResetEvent _programEnd;
        /// <summary>
        /// Set by RunAsync after it has sent the stop status over IPC; CallCentreStop waits up to
        /// three seconds on it before cancelling the main token.
        /// </summary>
        private readonly ManualResetEvent _runFinished;
        private IIpcClient _ipcClient;
        private IIpcServer _ipcServer;
        private IRmqWrapper _rmqWrapper;
        private IRmqConnector _rmqConnector;
        private IRmqResponseSender _rmqResponseSender;
        private ISignController _signController;
        private IRmqConventions _rmqConventions;
        private IRmqAckSender _rmqAckSender;
        private IRmqRequestReceiver _rmqRequestReceiver;

        private readonly CertificateValidator _certificateValidator;
        private bool _disposed;
        /// <summary>
        /// Volatile because Quit's background task, hub handlers and the IPC handler set it on
        /// other threads while the run thread polls it between start-up steps.
        /// </summary>
        private volatile bool _stopStarted;
        
        #endregion // Fields

        #region Constructors and destructors
        
        public CallCentre(ISolteVexContext context)
        {
            Preconditions.CheckNotNull(context, nameof(context));

            _context = context;
            _logger = context.Logger;
            _messageHub = new MessageHub();
            _subscriptions = new List<Guid>();
            _ipcPreferedPort = context.MyNetMqAddress.GetPreferedPort();
            _programEnd = new ManualResetEvent(false);
            _runFinished = new ManualResetEvent(false);
            // Created before the callback below is registered, because RemoteCertificateValidation
            // reads it on every TLS handshake.
            _certificateValidator = CertificateValidator.CreateCezihOk();
            // The handler is added to the process-wide ServicePointManager callback and is also
            // passed to RmqWrapper, so one validator decides both HTTPS and broker TLS trust.
            ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidation;
        }

        /// <summary>
        /// Accepts a server certificate only when the CEZIH validator passes it; on failure it
        /// writes an ALM report and an error log with issuer, subject and policy errors, and
        /// returns false so the connection is refused.
        /// </summary>
        private bool RemoteCertificateValidation(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            var result = _certificateValidator.IsValid(certificate, chain, sslPolicyErrors);
            if(result.Failure)
            {
                var infoMsg = $@"Certificate issuer: {certificate.Issuer} subject: {certificate.Subject} Errors: {sslPolicyErrors}";
                _context.AlmReporter.WriteAlmReport(
                    result.Error,
                    AlmCategory.Service,
                    string.Empty,
                    string.Empty,
                    infoMsg,
                    default(DateTimeOffset),
                    null,
                    AlmReportEnum.RestExternalError);
                _logger.LogError($"RemoteCertificateValidation Error={result.Error}\n{infoMsg}");
                return false;
            }
            _logger.LogDebug($@"RemoteCertificateValidation OK, issuer={certificate.Issuer} subject={certificate.Subject}");
            return true;
        }

        #endregion // Constructors and destructors

        #region IApplicationStartStop methods

        /// <summary>
        /// Stops SolteVex asynchronously
        /// </summary>
        private void Quit()
        {
            // Setting the flag first makes the start-up checks in RunAsync, PrepareRun and
            // RunNormalMode abort even before CallCentreStop runs; the stop itself goes on a task
            // because it can block for up to three seconds.
            _stopStarted = true;
            Task.Factory.StartNew(() => CallCentreStop());
        }

        /// <summary>
        /// Returns the exit status that is also sent to the IPC peer; start-up aborted by a stop or
        /// cancellation yields UnkownError, a failed broker connection yields
        /// StartupErr_ConnectFailed, and exceptions from the run map to smart card or
        /// unexpected-error statuses.
        /// </summary>
        public async Task<CytaviaExitStatus> RunAsync()
        {
            const string op = nameof(CallCentre) + "." + nameof(RunAsync);
            if (_context.SmartCardType == SmartCardType.Certificate)
            {
                _logger.LogInfo($@"{op} Certifikat: userId={_context.UserId}");
            }
            else
            {
                _logger.LogInfo($@"{op} Smartcard: userId={_context.UserId} (cardId={_context.SmartCard?.CardId ?? string.Empty})");
            }

            StartIpc(op);

            // Subscribed before ConnectRmqAsync because that method publishes NeedRestart when the
            // certificate cannot be read, and this handler turns it into Quit.
            _subscriptions.Add(_messageHub.Subscribe<NeedRestart>(Program_NeedRestart));

            if (_stopStarted || _context.MainCancellationToken.IsCancellationRequested)
            {
                return CytaviaExitStatus.UnkownError;
            }

            var conResult = await ConnectRmqAsync();
            if(conResult.Failure)
            {
                var msg = $@"{op} {conResult.Error} {_context.RmqConnectionParams.RmqServer}:{_context.RmqConnectionParams.RmqPort} vhost='{_context.RmqConnectionParams.RmqVHost}'";
                _context.Logger.LogFatal(msg);
                // The stop status and error text go to the IPC peer before the ALM report, and the
                // method returns without touching _runFinished on this path.
                _ipcClient.SendStop(CytaviaExitStatus.StartupErr_ConnectFailed, conResult.Error);
                _context.AlmReporter.WriteAlmReport(
                    msg,
                    AlmCategory.IpcError,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    default(DateTimeOffset),
                    null,
                    AlmReportEnum.Misconfiguration);
                return CytaviaExitStatus.StartupErr_ConnectFailed;
            }

            if (_stopStarted || _context.MainCancellationToken.IsCancellationRequested)
            {
                return CytaviaExitStatus.UnkownError;
            }

            var cytaviaExitStatus = CytaviaExitStatus.Success;
            var stopMsg = string.Empty;
            // SmartCardChangedException must stay before SmartCardException in this chain, or the
            // changed-card status would be unreachable if it derives from the general one.
            try
            {
                cytaviaExitStatus = RunNormalMode(_ipcClient);
            }
            catch (SmartCardChangedException scEx)
            {
                stopMsg = scEx.Message;
                cytaviaExitStatus = CytaviaExitStatus.RuntimeErr_SmartcardChanged;
                _logger.LogError($"{scEx.Message}");
            }
            catch (SmartCardException scEx)
            {
                stopMsg = scEx.Message;
                cytaviaExitStatus = CytaviaExitStatus.RuntimeErr_SmartcardCertNotFound;
                _logger.LogException($"{op}", scEx);
            }
            catch (Exception ex)
            {
                stopMsg = ex.Message;
                cytaviaExitStatus = CytaviaExitStatus.RuntimeErr_UnexpectedException;
                _logger.LogException($"{op}", ex);
            }

            // Reached after every outcome of RunNormalMode, including early returns; setting
            // _runFinished last lets a waiting CallCentreStop proceed only once the stop status
            // has been sent.
            _stopStarted = true;
            _ipcClient.SendStop(cytaviaExitStatus, stopMsg);
            _runFinished.Set();

            return cytaviaExitStatus;
        }

        /// <summary>
        /// Builds the signing pipeline on top of the connector, conventions and ack sender created
        /// by ConnectRmqAsync: the receiver takes request headers and content from the connector
        /// and queues sign tasks, the controller signs with pkSignature and joins file parts, and
        /// its results go to the response sender, which splits and sends them.
        /// </summary>
        private CytaviaExitStatus PrepareRun()
        {
            // The signer is prepared from the smart card for any card type other than Certificate,
            // and from the user certificate file otherwise.
            var pkSignature = new Pkcs7Signature(_logger, _context.MainCancellationToken);
            if(_context.SmartCardType != SmartCardType.Certificate)
            {
                pkSignature.Prepare(_context.SmartCard);
            }
            else
            {
                pkSignature.Prepare(_context.UserCertificate);
            }
            _rmqResponseSender = new RmqResponseSender(
                _context.StationId,
                _rmqConventions,
                new FileSplitter(_logger),
                _rmqConnector,
                _logger,
                _context.AlmReporter,
                _messageHub,
                _context.MainCancellationToken);
            if (_context.MainCancellationToken.IsCancellationRequested
                || _stopStarted)
            {
                return CytaviaExitStatus.UnkownError;
            }
            _signController = new SignController(
                _messageHub,
                pkSignature,
                new FilePartsJoiner(_logger),
                _rmqResponseSender.EnqueueSendFileRequest,
                _rmqConnector,
                _logger,
                _context.AlmReporter,
                _context.MainCancellationToken);
            
            _rmqRequestReceiver = new RmqRequestReceiver(
                _context.UserId,
                _context.DataPath,
                _signController.EnqueueSignTask,
                _rmqAckSender,
                _logger,
                _context.AlmReporter,
                _messageHub,
                _context.MainCancellationToken);

            if (_context.MainCancellationToken.IsCancellationRequested
                || _stopStarted)
            {
                return CytaviaExitStatus.UnkownError;
            }

            // The QuitRequest handler calls CallCentreStop directly on the publishing thread
            // rather than going through Quit's background task.
            _subscriptions.Add(_messageHub.Subscribe<SentFileToOdoo>(RabbitFileSender_SentFileToOdoo));
            _subscriptions.Add(_messageHub.Subscribe<ReceivedFileFromOdoo>(RabbitFileReceiver_ReceivedFileFromOdoo));
            _subscriptions.Add(_messageHub.Subscribe<QuitRequest>((QuitRequest m) => { CallCentreStop(); }));

            // Connector callbacks are registered only after all three components exist, so no
            // incoming header, content or ack can reach a null handler.
            _rmqConnector.RegisterSignRequestAction(_rmqRequestReceiver.RequestHeaderAction);
            _rmqConnector.RegisterSignContentAction(_rmqRequestReceiver.RequestContentAction);
            _rmqConnector.RegisterSignedHeaderAckAction(_rmqResponseSender.SignedHeaderAckAction);
            _rmqConnector.RegisterSignedContentAckAction(_rmqResponseSender.SignedContentAckAction);
            _rmqConnector.RegisterActionRequestAction(RabbitConnector_ActionRequest);

            if (_context.MainCancellationToken.IsCancellationRequested
                || _stopStarted)
            {
                return CytaviaExitStatus.UnkownError;
            }

            return CytaviaExitStatus.Success;
        }

        /// <summary>
        /// Start order is response sender, sign controller, then Consume, so the consumers
        /// downstream are running before broker messages start arriving; login and the Ready
        /// message follow, then the thread blocks until _programEnd is set.
        /// </summary>
        private CytaviaExitStatus RunNormalMode(IIpcClient ipcMessageClient)
        {
            const string op = nameof(CallCentre) + "." + nameof(RunNormalMode);
            var prepareResult = PrepareRun();
            if (prepareResult != CytaviaExitStatus.Success)
                return prepareResult;

            _rmqResponseSender.Run();
            if (_context.MainCancellationToken.IsCancellationRequested
                || _stopStarted)
            {
                return CytaviaExitStatus.UnkownError;
            }

            _signController.Run();
            if (_context.MainCancellationToken.IsCancellationRequested
                || _stopStarted)
            {
                return CytaviaExitStatus.UnkownError;
            }

            // A failed Consume is reported as a connection failure instead of UnkownError, and no
            // logout is sent on this path.
            if(_rmqConnector.Consume().Failure)
            {
                return CytaviaExitStatus.StartupErr_ConnectFailed;
            }

            if (_context.MainCancellationToken.IsCancellationRequested
                || _stopStarted)
            {
                return CytaviaExitStatus.UnkownError;
            }

            if(_rmqConnector.SendLogin().Failure)
            {
                _logger.LogFatal($"{op} ne mogu se logirati na oe");
                return CytaviaExitStatus.StartupErr_LoginFailed;
            }

            if (_context.MainCancellationToken.IsCancellationRequested
                || _stopStarted)
            {
                return CytaviaExitStatus.UnkownError;
            }

            // Ready is tried up to three times; a missing answer is only logged and the run still
            // continues.
            SendIpcMessage("Ready", op, ipcMessageClient.SendReady, 3);
            if(_context.PingManagerEnabled)
            {
                _ipcClient.StartPingTask();
            }

            CytaviaExitStatus stopStatus = CytaviaExitStatus.Success;
            try
            {
                // Blocks the run thread, not an async continuation, for the whole session; the
                // catch clauses map the listed exceptions to an exit status instead of letting
                // them reach RunAsync.
                _programEnd.WaitOne();
            }
            catch (CannotGetCertificateException cEx)
            {
                _logger.LogException(op, cEx);
                stopStatus = CytaviaExitStatus.RuntimeErr_SmartcardCertNotFound;
            }
            catch (SmartCardChangedException scEx)
            {
                stopStatus = CytaviaExitStatus.RuntimeErr_SmartcardChanged;
                _logger.LogError($"{scEx.Message}");
            }
            catch (SmartCardException scEx)
            {
                _logger.LogException(op, scEx);
                stopStatus = CytaviaExitStatus.RuntimeErr_SmartcardCertNotFound;
            }
            catch(OperationCanceledException oce)
            {
                _logger.LogException(op, oce);
                stopStatus = CytaviaExitStatus.Success;
            }

            _ipcClient.StopPingTaskRequest();
            _stopStarted = true;
            // The connector is still alive here because CallCentreStop disposes the bus with
            // keepConnector set, which keeps this logout possible after the wait returns.
            _rmqConnector.SendLogout();
            return stopStatus;
        }

        /// <summary>
        /// Forwards the hub's file notification to the IPC peer as a File event carrying the file
        /// name, last-part flag, user id and message id, stamped with the current UTC time.
        /// </summary>
        private void RabbitFileReceiver_ReceivedFileFromOdoo(ReceivedFileFromOdoo message)
        {
            _ipcClient.SendCytaviaEvent(
                CytaviaEventCategory.File,
                CytaviaEventType.ReceivedFileFromOdoo,
                DateTime.UtcNow,
                message.Last,
                CytaviaExitStatus.Success,
                message.FileName,
                string.Empty,
                $"{nameof(message.UserId)}={message.UserId}",
                message.Id);
        }

        /// <summary>
        /// Same forwarding as the received-file handler, but for a file sent to the server, using
        /// the ReceivedFileToOdoo event type.
        /// </summary>
        private void RabbitFileSender_SentFileToOdoo(SentFileToOdoo message)
        {
            _ipcClient.SendCytaviaEvent(
                CytaviaEventCategory.File,
                CytaviaEventType.ReceivedFileToOdoo,
                DateTime.UtcNow,
                message.Last,
                CytaviaExitStatus.Success,
                message.FileName,
                string.Empty,
                $"{nameof(message.UserId)}={message.UserId}",
                message.Id);
        }

        /// <summary>
        /// Any component can request a restart through the hub; this handler logs the reason and
        /// starts the asynchronous stop.
        /// </summary>
        private void Program_NeedRestart(NeedRestart message)
        {
            _logger.LogError(message.Reason + ". Prekidam rad.");
            Quit();
        }

        private void IpcClient_PingFailed(PingFailed message)
        {
            _logger.LogError("Nema odgovora na ping. Prekidam rad.");
            Quit();
        }


        /// <summary>
        /// Calls f until it returns a non-null answer or the retries run out; with retries 3 the
        /// first call comes before the loop and the pre-decrement allows two more calls (3→2, 2→1)
        /// and stops at 0, so at most three calls. Cancellation ends it silently with no log.
        /// </summary>
        private void SendIpcMessage(string msg, string op, Func<CytaviaAnswer> f, int retries = 3)
        {
            var cytaviaAnswer = f();
            while (cytaviaAnswer is null && (retries = retries - 1) > 0)
            {
                if (_context.MainCancellationToken.IsCancellationRequested)
                    return;
                cytaviaAnswer = f();
            }
            if (cytaviaAnswer is null)
            {
                _logger.LogError($"{op} nema odgovora na {msg} poruku !");
            }
            else
            {
                _logger.LogStatus($"{op} {msg} OK");
            }
        }

        /// <summary>
        /// Only a message type of exactly "quit" acts, by starting the asynchronous stop; any other
        /// type is only logged.
        /// </summary>
        private void IpcMessageServer_MessageReceived(CytaviaMessage message)
        {
            const string thisFuncTag = nameof(CallCentre) + "." + nameof(IpcMessageServer_MessageReceived);
            DefaultConfigSimple.SetDefaultCurrentThreadName(thisFuncTag);
            _logger.LogInfo($"{thisFuncTag} {message.MsgType}");

            if (message.MsgType == "quit")
            {
                Quit();
            }
        }

        #endregion // IApplicationStartStop methods

        #region Private helper methods

        /// <summary>
        /// Returns failure without creating the connector or ack sender when the certificate cannot
        /// be read or the broker health check fails, and PrepareRun needs both of them.
        /// </summary>
        private async Task<Result> ConnectRmqAsync()
        {
            _logger.LogInfo($"Rmq server='{_context.RmqConnectionParams.RmqServer}' port={_context.RmqConnectionParams.RmqPort} virtual host='{_context.RmqConnectionParams.RmqVHost}' user={_context.RmqConnectionParams.RmqUserName}");
            _rmqConventions = new RmqConventions(
                _context.StationId,
                _context.ApplicationName + "=" + _context.ApplicationVersion,
                _context.RunEnvironment,
                _context.UserId,
                _context.RabbitMqMaxAnswerWait);
            // True for every card type except Certificate, in which case the certificate data is
            // read from the smart card; otherwise it comes from the user certificate.
            var isSmartCardCertificate = _context.SmartCardType != SmartCardType.Certificate;
            var x509CertDataResult = isSmartCardCertificate
                ? X509CertificateData.ReadCertificate(_context.SmartCard)
                : X509CertificateData.ReadCertificate(_context.UserCertificate);
            if(x509CertDataResult.Failure)
            {
                _messageHub.Publish(new NeedRestart("CallCentre.ConnectRmqAsync ne mogu pristupiti certifikatu " + x509CertDataResult.Error, true));
                return Result.Fail(x509CertDataResult.Error);
            }
            _rmqWrapper = new RmqWrapper(
                _context,
                _rmqConventions,
                RemoteCertificateValidation,
                _messageHub);
            // The bus is opened before the health check, and the result of that check decides
            // whether the rest of the RabbitMQ objects are built.
            _rmqWrapper.OpenBus();
            var ch = await _rmqWrapper.CheckHealthAsync();
            if(ch.Failure)
            {
                return ch;
            }
            _rmqConnector = new RmqConnector(
                _context.UserId,
                x509CertDataResult.Value,
                _rmqConventions,
                _rmqWrapper,
                _messageHub,
                _logger,
                _context.MainCancellationToken);
            _rmqAckSender = new RmqAckSender(
                _rmqConventions,
                _rmqWrapper,
                _logger);
            return Result.Ok();
        }

        /// <summary>
        /// Order matters: the flag and ping stop come first, then the sign controller and response
        /// sender are disposed while the connector is kept for the logout, _programEnd releases the
        /// run thread, and the bounded wait gives RunAsync up to 3000 ms to report its status
        /// before the main token is cancelled, even if that wait times out.
        /// </summary>
        public void CallCentreStop()
        {
            _logger.LogDebug($"{nameof(CallCentre)}.Stop started.");
            _stopStarted = true;
            _ipcClient.StopPingTaskRequest();
            DisposeBus(keepConnector: true);
            _programEnd.Set();
            _runFinished.WaitOne(3000);
            _context.MainCancel();
        }

        /// <summary>
        /// The sign controller goes before the response sender it feeds, and each reference is
        /// nulled after disposal; the connector and wrapper are released only when keepConnector is
        /// false.
        /// </summary>
        private void DisposeBus(bool keepConnector = false)
        {
            _signController.GuardedDispose();
            _signController = null;
            _rmqResponseSender.GuardedDispose();
            _rmqResponseSender = null;
            if (!keepConnector)
            {
                _rmqConnector.GuardedDispose();
                _rmqConnector = null;
                _rmqWrapper.GuardedDispose();
                _rmqWrapper = null;
            }
        }

        #endregion // Private helper methods

        #region IDisposable Support
        /// <summary>
        /// IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls return at once; subscriptions are removed before
        /// the hub is disposed, and here DisposeBus also tears down the connector and wrapper.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            foreach(var subscriber in _subscriptions)
            {
                _messageHub.Unsubscribe(subscriber);
            }
            
            DisposeBus();
            _messageHub.GuardedDispose();
            _ipcServer.GuardedDispose();
            _ipcServer = null;
            _programEnd.GuardedDispose();
            _runFinished.GuardedDispose();

            _disposed = true;
        }
        #endregion // IDisposable Support
    }
}
