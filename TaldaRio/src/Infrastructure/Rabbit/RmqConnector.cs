/*
 * Connects the station to the message bus in both directions. Outbound, control messages (Login,
 * Ready, Logout, Error) go through SendControl and data messages through SendData; the two differ
 * only in the exchange, routing key and durability they take from RmqConventions. Inbound, Consume
 * subscribes to the user's queue and dispatches each message type to a delegate held in a field,
 * which the Set methods fill. CezihWsRequest is the one request answered here: the registered
 * function builds the response, which is sent back and may be followed by a file handed to the
 * sendFile2oe callback.
 */
using System;
using System.IO;
using System.Threading;
using Easy.MessageHub;
using EasyNetQ.Consumer;
using FenmeNexWs;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Util;

namespace TaldaRio.Infrastructure.Rabbit
{
    /// <summary>
    /// TaldaRio's side of the bus: control messages (Login, Ready, Logout, Error) go to the control
    /// exchange, data messages to the user's routing key; the user's queue is consumed and each
    /// message type handed to the action set for it.
    /// </summary>
    public class RmqConnector : IRmqConnector
    {
        /// <summary>
        /// Copied into the UserId of every outbound control message, so the server can tell which
        /// user each Login, Ready, Logout or Error comes from.
        /// </summary>
        private readonly string _userId;
        /// <summary>
        /// Supplies the certificate fields of Login; no other message reads it.
        /// </summary>
        private readonly Ix509CertificateData _x509CertificateData;
        private readonly IRmqWrapper _rmqWrapper;
        private readonly IMessageHub _messageHub;
        private readonly ILogger _logger;
        private readonly CancellationToken _ct;
        /// <summary>
        /// Handle returned by the wrapper's Consume; it stays null until Consume succeeds and is
        /// cleared again by Dispose.
        /// </summary>
        private IDisposable _consumer;

        /// <summary>
        /// Inbound handlers stay null until their Set method is called; a message that arrives
        /// while its handler is null is consumed with no effect, because dispatch uses a
        /// null-conditional invoke.
        /// </summary>
        private Action<Oe2RacIzvHeader> _onOe2RacIzvHeader;
        private Action<Oe2RacIzvContent> _onOe2RacIzvContent;
        private Action<RacIzv2oeHeaderAck> _onRacIzv2oeHeaderAck;
        private Action<RacIzv2oeContentAck> _onRacIzv2oeContentAck;
        /// <summary>
        /// Unlike the other handlers, this one returns a value, and that value is the response
        /// OnCezihWsRequest sends back.
        /// </summary>
        private Func<CezihWsRequest, CezihWsResponse> _onCezihWsRequest;
        private Action<OdooRequestHeader> _onOeFileHeader;
        private Action<OdooRequestContent> _onOeFileContent;
        private Action<ResponseHeaderAck> _onCezihWsFileHeaderAck;
        private Action<ResponseContentAck> _onCezihWsFileContentAck;
        private Action<ActionRequest> _onActionRequest;
        /// <summary>
        /// Its bool result is ignored by OnCezihWsRequest, so a failed file send is not reported on
        /// the bus.
        /// </summary>
        private Func<CezihWsResponse, bool> _sendFile2oe;
        // The operations whose answer CezihWsProxy gives as a file on this station (Result is its path).
        private static readonly string[] FileAnswerOps = { "GetResult", "GetPatients", "GetLastPatients", "GetOtisliPacijenti" };

        public IRmqConventions RmqConventions { get; }

        public RmqConnector(string userId, Ix509CertificateData x509CertificateData, IRmqConventions rmqConventions,
            IRmqWrapper rmqWrapper, IMessageHub messageHub, ILogger logger, CancellationToken ct)
        {
            _userId = userId;
            _x509CertificateData = x509CertificateData;
            RmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _messageHub = messageHub;
            _logger = logger;
            _ct = ct;
            // ActionRequests are handled by the connector itself unless SetActionRequestAction
            // replaces this default; passing null there would make them ignored.
            _onActionRequest = OnActionRequest;
        }

        public Result SendLogin()
        {
            var login = new Login
            {
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = RmqConventions.StationId,
                ProductVersion = RmqConventions.ProductName,
                RuntimeEnvironment = RmqConventions.RunEnvironment,
                UserId = _userId,
                FriendlyName = _x509CertificateData.FriendlyName,
                Version = _x509CertificateData.Version,
                Subject = _x509CertificateData.Subject,
                Issuer = _x509CertificateData.Issuer,
                SerialNumber = _x509CertificateData.SerialNumber,
                NotBefore = _x509CertificateData.NotBefore,
                NotAfter = _x509CertificateData.NotAfter,
                Thumbprint = _x509CertificateData.Thumbprint,
                CytaviaProtoVer = RmqConventions.CytaviaProtoVer
            };
            _logger.LogInfo($"RmqConnector prije poruke Login UserId={login.UserId}");
            // Login goes to the control exchange and not the user's data routing key.
            return SendControl(login);
        }

        public Result SendReady()
        {
            _logger.LogInfo($"RmqConnector prije poruke Ready UserId={_userId}");
            // Ready carries only the timestamp, station and user; it holds no data of its own.
            return SendControl(new Ready { CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(), StationId = RmqConventions.StationId, UserId = _userId });
        }

        public Result SendLogout()
        {
            _logger.LogInfo($"RmqConnector prije poruke Logout UserId={_userId}");
            return SendControl(new Logout { CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(), StationId = RmqConventions.StationId, UserId = _userId });
        }

        public Result SendError(string errorCode, string errorMessage)
        {
            _logger.LogInfo($"RmqConnector prije poruke Error ErrorCode={errorCode} UserId={_userId}");
            // Every call creates a fresh Guid Id, so two Errors with the same code and text are
            // still distinct messages.
            return SendControl(new Error
            {
                Id = Guid.NewGuid().ToString(),
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = RmqConventions.StationId,
                UserId = _userId,
                ErrorCode = errorCode,
                ErrorMessage = errorMessage,
                ProductVersion = RmqConventions.ProductName,
                RuntimeEnvironment = RmqConventions.RunEnvironment
            });
        }

        /// <summary>
        /// All outbound data messages share one exchange and routing key through SendData; only
        /// control messages take the other path.
        /// </summary>
        public Result SendRacIzv2oeHeader(RacIzv2oeHeader message) => SendData(message);
        public Result SendRacIzv2oeContent(RacIzv2oeContent message) => SendData(message);
        public Result SendCezihWsFileHeader(CezihWsFileHeader message) => SendData(message);
        public Result SendCezihWsFileContent(CezihWsFileContent message) => SendData(message);
        public Result SendCezihWsResponse(CezihWsResponse message) => SendData(message);

        /// <summary>
        /// Each setter overwrites the previous delegate, so the last call wins. The consume lambdas
        /// read these fields at dispatch time, so a handler set after Consume still takes effect.
        /// </summary>
        public void SetOe2RacIzvHeaderAction(Action<Oe2RacIzvHeader> onOe2RacIzvHeader) => _onOe2RacIzvHeader = onOe2RacIzvHeader;
        public void SetOe2RacIzvContentAction(Action<Oe2RacIzvContent> onOe2RacIzvContent) => _onOe2RacIzvContent = onOe2RacIzvContent;
        public void SetRacIzv2oeHeaderAckAction(Action<RacIzv2oeHeaderAck> onRacIzv2oeHeaderAck) => _onRacIzv2oeHeaderAck = onRacIzv2oeHeaderAck;
        public void SetRacIzv2oeContentAckAction(Action<RacIzv2oeContentAck> onRacIzv2oeContentAck) => _onRacIzv2oeContentAck = onRacIzv2oeContentAck;
        public void SetCezihWsRequestAction(Func<CezihWsRequest, CezihWsResponse> onCezihWsRequest) => _onCezihWsRequest = onCezihWsRequest;
        public void SetOeFileHeaderAction(Action<OdooRequestHeader> onOeFileHeader) => _onOeFileHeader = onOeFileHeader;
        public void SetOeFileContentAction(Action<OdooRequestContent> onOeFileContent) => _onOeFileContent = onOeFileContent;
        public void SetCezihWsFileHeaderAckAction(Action<ResponseHeaderAck> onCezihWsFileHeaderAck) => _onCezihWsFileHeaderAck = onCezihWsFileHeaderAck;
        public void SetCezihWsFileContentAckAction(Action<ResponseContentAck> onCezihWsFileContentAck) => _onCezihWsFileContentAck = onCezihWsFileContentAck;
        public void SetActionRequestAction(Action<ActionRequest> onActionRequest) => _onActionRequest = onActionRequest;
        public void RegisterSendFile2oeAction(Func<CezihWsResponse, bool> sendFile2oe) => _sendFile2oe = sendFile2oe;

        /// <summary>
        /// Declares and binds the user's queue and consumes it, one message at a time.
        /// </summary>
        public Result Consume()
        {
            // If this step fails, nothing is consumed, _consumer keeps its old value and the error
            // is returned to the caller.
            var queue = _rmqWrapper.EnsureConsumeInfrastructure(RmqConventions.ToClientMessageQueueName,
                RmqConventions.ToClientMessageExchangeName, RmqConventions.ToClientMessageRoutingKey, 0, false, true,
                RmqConventions.ToClientMessageQueueDurable, RmqConventions.ToClientMessageQueueAutoDelete);
            if (queue.Failure)
            {
                _logger.LogError($"RmqConnector.Consume {RmqConventions.ToClientMessageQueueName}: {queue.Error}");
                return Result.Fail(queue.Error);
            }
            try
            {
                // Each Add binds one message type to a lambda that passes only the body on.
                // CezihWsRequest is routed through OnCezihWsRequest, because its response has to
                // be sent back, instead of being invoked directly.
                _consumer = _rmqWrapper.Consume(queue.Value, x => x
                    .Add<CezihWsRequest>((m, i) => OnCezihWsRequest(m.Body))
                    .Add<OdooRequestHeader>((m, i) => _onOeFileHeader?.Invoke(m.Body))
                    .Add<OdooRequestContent>((m, i) => _onOeFileContent?.Invoke(m.Body))
                    .Add<ResponseHeaderAck>((m, i) => _onCezihWsFileHeaderAck?.Invoke(m.Body))
                    .Add<ResponseContentAck>((m, i) => _onCezihWsFileContentAck?.Invoke(m.Body))
                    .Add<Oe2RacIzvHeader>((m, i) => _onOe2RacIzvHeader?.Invoke(m.Body))
                    .Add<Oe2RacIzvContent>((m, i) => _onOe2RacIzvContent?.Invoke(m.Body))
                    .Add<RacIzv2oeHeaderAck>((m, i) => _onRacIzv2oeHeaderAck?.Invoke(m.Body))
                    .Add<RacIzv2oeContentAck>((m, i) => _onRacIzv2oeContentAck?.Invoke(m.Body))
                    .Add<ActionRequest>((m, i) => _onActionRequest?.Invoke(m.Body)));
                _logger.LogInfo($"RmqConnector.Consume {RmqConventions.ToClientMessageQueueName} started");
                return Result.Ok();
            }
            catch (Exception e)
            {
                // An exception from the wrapper becomes a failed Result carrying only its message;
                // the full exception is logged here.
                _logger.LogException("RmqConnector.Consume", e);
                return Result.Fail(e.Message);
            }
        }

        /// <summary>
        /// The answer goes back as CezihWsResponse; the file an operation of FileAnswerOps answers
        /// with is then streamed to the office software.
        /// </summary>
        private void OnCezihWsRequest(CezihWsRequest request)
        {
            // Without a registered function, or during shutdown, the request is dropped and no
            // response is sent.
            if (_onCezihWsRequest == null || _ct.IsCancellationRequested)
            {
                return;
            }
            var response = _onCezihWsRequest(request);
            // The timestamp is stamped here and replaces whatever the handler put in CurrentTs.
            response.CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow();
            // The send Result is ignored, so the file step below still runs even if the response
            // did not go out.
            SendCezihWsResponse(response);
            // Example: Op "GetPatients" with ErrorCode "ok" and Result naming an existing file
            // leads to the file being sent. The same Op with any other ErrorCode, or with a
            // missing file, sends only the response. Both the Op and the ErrorCode are compared
            // exactly and are case-sensitive.
            if (response.ErrorCode == "ok" && Array.IndexOf(FileAnswerOps, response.Op) >= 0 && !string.IsNullOrEmpty(response.Result) && File.Exists(response.Result))
            {
                _sendFile2oe?.Invoke(response);
            }
        }

        /// <summary>
        /// Login has the Login sent again; any other action is answered with ERR_UNKNOWN_ACTION.
        /// </summary>
        private void OnActionRequest(ActionRequest request)
        {
            _logger.LogInfo($"ActionRequest Action={request.Action} ServerId={request.ServerId}");
            // Plain string equality, so an action that differs only in case counts as unknown.
            if (request.Action == ActionDefinitions.LoginActionRequest)
            {
                SendLogin();
            }
            else
            {
                // The unknown action's name travels as ErrorMessage, so the server can see which
                // request it sent.
                SendError(ActionDefinitions.ErrUnknownActionRequest, request.Action);
            }
        }

        /// <summary>
        /// Both helpers use ToServerMessageExpirationTimeout, so control and data messages expire
        /// after the same time.
        /// </summary>
        private Result SendControl<T>(T message) where T : class =>
            _rmqWrapper.SendMessage(message, RmqConventions.ToServerControlExchangeName, RmqConventions.ToServerControlRoutingKey,
                RmqConventions.ToServerMessageExpirationTimeout, exchangeDurable: RmqConventions.ToServerControlExchangeDurable);

        private Result SendData<T>(T message) where T : class =>
            _rmqWrapper.SendMessage(message, RmqConventions.ToServerMessageExchangeName, RmqConventions.ToServerMessageRoutingKey,
                RmqConventions.ToServerMessageExpirationTimeout, exchangeDurable: RmqConventions.ToServerMessageExchangeDurable);

        public void Dispose()
        {
            _consumer.GuardedDispose();
            // Cleared so that a later Dispose does not hand the same consumer to GuardedDispose a
            // second time.
            _consumer = null;
        }
    }
}
