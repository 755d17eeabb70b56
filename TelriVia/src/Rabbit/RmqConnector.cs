/*
 * Sends the client's control messages (Login, Ready, Logout and Problem) to the server through a
 * RabbitMQ wrapper. Each send method builds its message from the stored user id and from values in
 * the conventions object, stamps it with the current UTC time and logs the step. It then passes
 * the message to the wrapper with the same exchange, routing key, queue and literal arguments and
 * returns the wrapper's Result. The class keeps no mutable state, and the code here enforces no
 * order among the calls.
 */
using System;
using System.Threading.Tasks;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Util;
using Easy.MessageHub;
using Pelneto.Core;


namespace Pelneto.Rabbit
{
    public class RmqConnector : IRmqConnector
    {
        /// <summary>
        /// Supplies the station id, product, runtime and protocol versions, and the control
        /// exchange, routing key, queue and durability settings that every send method reads.
        /// </summary>
        private readonly IRmqConventions _rmqConventions;
        private readonly ILogger _logger;
        private readonly IRmqWrapper _rmqWrapper;
        private readonly IMessageHub _messageHub;
        private readonly string _userId;
        /// <summary>
        /// Certificate fields are copied only into the Login message. The other messages identify
        /// the sender by station and user id alone.
        /// </summary>
        private readonly Ix509CertificateData _x509CertificateData;

        /// <summary>
        /// The constructor stores the references without checking them, so a null argument shows up
        /// only when a method first uses it.
        /// </summary>
        public RmqConnector(string userId, Ix509CertificateData x509CertificateData, IRmqConventions rmqConventions, IRmqWrapper rmqWrapper, IMessageHub messageHub, ILogger logger)
        {
            _userId = userId;
            _x509CertificateData = x509CertificateData; 
            _messageHub = messageHub;
            _rmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _logger = logger;            
        }
        /// <summary>
        /// Only reports the wrapper's connection flag. None of the send methods checks it before
        /// sending.
        /// </summary>
        public bool IsConnected()
        {
            return _rmqWrapper.IsConnected;
        }
      
        public async Task<Result> SendLoginAsync()
        {
            // The clock is read when the message is built, so ClientTs is the time of the call
            // rather than the time of delivery.
            var dateTimeUtc = DateTimeHelper.PyIsoDateTimeUtcNow("Z");
            var message = new Login()
            {
                ClientTs = dateTimeUtc,
                StationId = _rmqConventions.StationId,
                ProductVersion = _rmqConventions.ProductVersion,
                RuntimeEnvironment = _rmqConventions.RunEnvironment,
                UserId = _userId,
                FriendlyName = _x509CertificateData.FriendlyName,
                Version = _x509CertificateData.Version,
                Subject = _x509CertificateData.Subject,
                Issuer = _x509CertificateData.Issuer,
                SerialNumber = _x509CertificateData.SerialNumber,
                NotBefore = _x509CertificateData.NotBefore,
                NotAfter = _x509CertificateData.NotAfter,
                Thumbprint = _x509CertificateData.Thumbprint,
                CytaviaProtoVer = _rmqConventions.CytaviaProtoVer
            };

            // The log entry is written before the send, so it appears even when the send later
            // fails.
            _logger.LogInfo($"RmqConnector prije poruke Login UserId={message.UserId}");
            // All four senders pass identical routing values and the same literals 0, 3, 0, false
            // and false, so any change to the control channel must be repeated in each method. The
            // wrapper's Result is passed back unchanged, and ConfigureAwait(false) keeps the
            // continuation off the caller's context.
            return await _rmqWrapper.SendMessageAsync<Login>(
            message,
            _rmqConventions.ToServerControlExchangeName,
            _rmqConventions.ToServerControlRoutingKey,
            0,
            3,
            _rmqConventions.ToServerControlExchangeDurable,
            _rmqConventions.ToServerControlQueueName,
            0,
            false,
            false).ConfigureAwait(false);
        }
        public async Task<Result> SendReadyAsync()
        {
            var dateTimeUtc = DateTimeHelper.PyIsoDateTimeUtcNow("Z");
            // Ready carries only the timestamp, the station and the user, and no version or
            // certificate data.
            var message = new Ready()
            {
                ClientTs = dateTimeUtc,
                StationId = _rmqConventions.StationId,
                UserId = _userId
            };
            _logger.LogInfo($"RmqConnector prije poruke Ready UserId={message.UserId}");
            return await _rmqWrapper.SendMessageAsync<Ready>(
            message,
            _rmqConventions.ToServerControlExchangeName,
            _rmqConventions.ToServerControlRoutingKey,
            0,
            3,
            _rmqConventions.ToServerControlExchangeDurable,
            _rmqConventions.ToServerControlQueueName,
            0,
            false,
            false).ConfigureAwait(false);
        }

        public async Task<Result> SendLogoutAsync()
        {
            var dateTimeUtc = DateTimeHelper.PyIsoDateTimeUtcNow("Z");
            var message = new Logout()
            {
                ClientTs = dateTimeUtc,
                StationId = _rmqConventions.StationId,
                UserId = _userId
            };

            _logger.LogInfo($"RmqConnector prije poruke Logout UserId={message.UserId}");
            return await _rmqWrapper.SendMessageAsync<Logout>(
            message,
            _rmqConventions.ToServerControlExchangeName,
            _rmqConventions.ToServerControlRoutingKey,
            0,
            3,
            _rmqConventions.ToServerControlExchangeDurable,
            _rmqConventions.ToServerControlQueueName,
            0,
            false,
            false).ConfigureAwait(false);
        }

        /// <summary>
        /// The error code and message come from the caller and are forwarded without any check.
        /// Unlike Ready and Logout, this message also carries ProductVersion.
        /// </summary>
        public async Task<Result> SendProblemAsync(string errorCode, string errorMessage)
        {
            var dateTimeUtc = DateTimeHelper.PyIsoDateTimeUtcNow("Z");
            var message = new Problem()
            {
                ClientTs = dateTimeUtc,
                StationId = _rmqConventions.StationId,
                ProductVersion = _rmqConventions.ProductVersion,
                UserId = _userId,
                ErrorCode = errorCode,
                ErrorMessage = errorMessage
            };
            // Only the error code and the user id are logged. The error message text goes to the
            // server but not to the log.
            _logger.LogInfo($"RmqConnector prije poruke Problem ErrorCode={message.ErrorCode} UserId={message.UserId}");
            return await _rmqWrapper.SendMessageAsync<Problem>(
            message,
            _rmqConventions.ToServerControlExchangeName,
            _rmqConventions.ToServerControlRoutingKey,
            0,
            3,
            _rmqConventions.ToServerControlExchangeDurable,
            _rmqConventions.ToServerControlQueueName,
            0,
            false,
            false).ConfigureAwait(false);
        }

    }
}
