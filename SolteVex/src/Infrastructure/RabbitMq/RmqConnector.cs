/*
 * Builds the outbound control messages from the user id, the certificate data and the conventions,
 * and sends them through the wrapper; inbound messages are spread by type to the actions set
 * through the Register methods. Each send returns the wrapper's Result. Consume reads the action
 * fields at each delivery, so a message that arrives while its action is still null reaches no
 * one. Dispose releases the consumer handle that Consume stored.
 */
using System;
using System.Threading;
using EasyNetQ;
using EasyNetQ.Consumer;
using Easy.MessageHub;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Util;

namespace SolteVex.Infrastructure.RabbitMq
{
    /// <summary>
    /// SolteVex's side of the queues: control messages (Login, Logout, Error) on the control
    /// routing key, the signed file on the user's routing key, and the to_user-&lt;UserId&gt; queue
    /// whose messages go to the registered actions.
    /// </summary>
    public class RmqConnector : IRmqConnector
    {
        private readonly string _userId;
        private readonly X509CertificateData _x509CertificateData;
        private readonly IRmqWrapper _rmqWrapper;
        private readonly IMessageHub _messageHub;
        private readonly ILogger _logger;
        private readonly CancellationToken _ct;
        /// <summary>
        /// Each of these five fields is one slot per message type, read when a message is
        /// delivered, so registering after Consume still applies to later messages.
        /// </summary>
        private Action<SignRequestHeader> _onSignRequest;
        private Action<SignRequestContent> _onSignContent;
        private Action<SignedHeaderAck> _onSignedHeaderAck;
        private Action<SignedContentAck> _onSignedContentAck;
        private Action<ActionRequest> _onActionRequest;
        /// <summary>
        /// Handle from the wrapper's Consume; it stays null until Consume succeeds and is cleared
        /// again by Dispose.
        /// </summary>
        private IDisposable _consumer;

        public RmqConnector(string userId, X509CertificateData x509CertificateData, IRmqConventions rmqConventions,
            IRmqWrapper rmqWrapper, IMessageHub messageHub, ILogger logger, CancellationToken ct)
        {
            _userId = userId;
            _x509CertificateData = x509CertificateData;
            RmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _messageHub = messageHub;
            _logger = logger;
            _ct = ct;
        }

        /// <summary>
        /// Supplies the station id, product name, run environment, protocol version, exchange and
        /// queue names, routing keys, TTL and expiration timeout that every send and Consume use.
        /// </summary>
        public IRmqConventions RmqConventions { get; }

        /// <summary>
        /// Sends identity data from the certificate along with station and user;
        /// RabbitConnector_ActionRequest calls this again whenever a Login action arrives.
        /// </summary>
        public Result SendLogin()
        {
            // ProductVersion is filled from the conventions' ProductName, not from a version
            // value.
            var message = new Login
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
            _logger.LogInfo($"RmqConnector prije poruke Login UserId={message.UserId}");
            return SendControl(message);
        }

        /// <summary>
        /// Carries only the timestamp, station and user, unlike Login and Error.
        /// </summary>
        public Result SendLogout()
        {
            var message = new Logout
            {
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = RmqConventions.StationId,
                UserId = _userId
            };
            _logger.LogInfo($"RmqConnector prije poruke Logout UserId={message.UserId}");
            return SendControl(message);
        }

        public Result SendError(string errorCode, string errorMessage)
        {
            // The code and text are passed through unchanged; for an unrecognised action,
            // CallCentre passes ERR_UNKNOWN_ACTION and the action name.
            var message = new Error
            {
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = RmqConventions.StationId,
                UserId = _userId,
                ErrorCode = errorCode,
                ErrorMessage = errorMessage,
                ProductVersion = RmqConventions.ProductName,
                RuntimeEnvironment = RmqConventions.RunEnvironment
            };
            _logger.LogInfo($"RmqConnector prije poruke Error ErrorCode={message.ErrorCode} UserId={message.UserId}");
            return SendControl(message);
        }

        /// <summary>
        /// Signed header and content both go to the message exchange and routing key, apart from
        /// the control messages, but with the same expiration timeout.
        /// </summary>
        public Result SendSignedHeader(SignedHeader response) =>
            _rmqWrapper.SendMessage(response, RmqConventions.ToServerMessageExchangeName, RmqConventions.ToServerMessageRoutingKey, RmqConventions.ToServerExpirationTimeoutMs);

        public Result SendSignedContent(SignedContent response) =>
            _rmqWrapper.SendMessage(response, RmqConventions.ToServerMessageExchangeName, RmqConventions.ToServerMessageRoutingKey, RmqConventions.ToServerExpirationTimeoutMs);

        /// <summary>
        /// A later registration replaces the earlier action for that type, since each field holds
        /// just one.
        /// </summary>
        public void RegisterSignRequestAction(Action<SignRequestHeader> onSignRequestAction) => _onSignRequest = onSignRequestAction;
        public void RegisterSignContentAction(Action<SignRequestContent> onSignContentAction) => _onSignContent = onSignContentAction;
        public void RegisterSignedHeaderAckAction(Action<SignedHeaderAck> onSignedHeaderAckAction) => _onSignedHeaderAck = onSignedHeaderAckAction;
        public void RegisterSignedContentAckAction(Action<SignedContentAck> onSignedContentAckAction) => _onSignedContentAck = onSignedContentAckAction;
        public void RegisterActionRequestAction(Action<ActionRequest> onActionRequestAction) => _onActionRequest = onActionRequestAction;

        /// <summary>
        /// Declares and binds the user's queue, then consumes it; each message type goes to its
        /// registered action (one at a time, as RmqRequestReceiver needs).
        /// </summary>
        public Result Consume()
        {
            // Declares the queue with its TTL and binds it to the client exchange under the
            // routing key; a failure returns before any consumer is started.
            var queue = _rmqWrapper.EnsureConsumeInfrastructure(RmqConventions.ToClientMessageQueueName,
                RmqConventions.ToClientMessageExchangeName, RmqConventions.ToClientMessageRoutingKey, RmqConventions.ToClientPerQueueTtlMs);
            if (queue.Failure)
            {
                _logger.LogError($"RmqConnector.Consume {RmqConventions.ToClientMessageQueueName}: {queue.Error}");
                return Result.Fail(queue.Error);
            }
            try
            {
                // The second handler argument is ignored; each handler passes only the message
                // body to its registered action.
                _consumer = _rmqWrapper.Consume(queue.Value, x => x
                    .Add<SignRequestHeader>((m, i) => _onSignRequest?.Invoke(m.Body))
                    .Add<SignRequestContent>((m, i) => _onSignContent?.Invoke(m.Body))
                    .Add<SignedHeaderAck>((m, i) => _onSignedHeaderAck?.Invoke(m.Body))
                    .Add<SignedContentAck>((m, i) => _onSignedContentAck?.Invoke(m.Body))
                    .Add<ActionRequest>((m, i) => _onActionRequest?.Invoke(m.Body)));
                _logger.LogInfo($"RmqConnector.Consume {RmqConventions.ToClientMessageQueueName} started");
                return Result.Ok();
            }
            catch (Exception ex)
            {
                // An exception while starting the consumer is logged and turned into a failed
                // Result carrying the exception message.
                _logger.LogException("RmqConnector.Consume", ex);
                return Result.Fail(ex.Message);
            }
        }

        /// <summary>
        /// Login, Logout and Error all go through here, to the control exchange and routing key.
        /// </summary>
        private Result SendControl<T>(T message) where T : class =>
            _rmqWrapper.SendMessage(message, RmqConventions.ToServerControlExchangeName, RmqConventions.ToServerControlRoutingKey, RmqConventions.ToServerExpirationTimeoutMs);

        public void Dispose()
        {
            _consumer.GuardedDispose();
            // Clearing the field means a repeated Dispose does not hand the same consumer over a
            // second time.
            _consumer = null;
        }
    }
}
