/*
 * Builds the four client control messages (login, ready, logout and problem) and publishes each
 * one through the injected IRmqWrapper. Each goes to the control exchange, routing key and queue
 * named by IRmqConventions. Every message is stamped with the current UTC time from
 * DateTimeHelper, the station id from the conventions and the user id fixed at construction. Login
 * also carries certificate details and the protocol version. The class holds only readonly
 * references, so call order is left to callers. Each send logs first and returns the wrapper's
 * Result.
 */
using System.Threading.Tasks;
using Pelneto.Core;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Util;
using Easy.MessageHub;

namespace Pelneto.Rabbit
{
    public class RmqConnector : IRmqConnector
    {
        private readonly IRmqConventions _rmqConventions;
        private readonly ILogger _logger;
        private readonly IRmqWrapper _rmqWrapper;
        private readonly IMessageHub _messageHub;
        private readonly string _userId;
        private readonly Ix509CertificateData _x509CertificateData;

        /// <summary>
        /// All dependencies are stored as given, with no null checks; a null one fails only when
        /// IsConnected or a send uses it.
        /// </summary>
        public RmqConnector(string userId, Ix509CertificateData x509CertificateData, IRmqConventions rmqConventions,
            IRmqWrapper rmqWrapper, IMessageHub messageHub, ILogger logger)
        {
            _userId = userId;
            _x509CertificateData = x509CertificateData;
            _messageHub = messageHub;
            _rmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _logger = logger;
        }

        /// <summary>
        /// Reads the wrapper's connection flag at call time, so the answer can change between this
        /// check and a later send.
        /// </summary>
        public bool IsConnected()
        {
            return _rmqWrapper.IsConnected;
        }

        public async Task<Result> SendLoginAsync()
        {
            // Only login copies every certificate field from _x509CertificateData and the protocol
            // version from the conventions. A null certificate object throws here, before anything
            // is sent.
            var login = new FenmeNexWs.Login
            {
                ClientTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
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
            // Only the user id is logged; no certificate fields are written to the log.
            _logger.LogInfo($"RmqConnector prije poruke Login UserId={login.UserId}");
            // Control messages go without expiration and with 3 retries, unlike data messages whose
            // expiration is ToServerMessageExpirationTimeout; the returned Result reports the
            // outcome instead of throwing.
            return await _rmqWrapper.SendMessageAsync(login,
                _rmqConventions.ToServerControlExchangeName,
                _rmqConventions.ToServerControlRoutingKey,
                expirationTimeout: 0,
                retryCount: 3,
                exchangeDurable: _rmqConventions.ToServerControlExchangeDurable,
                queueName: _rmqConventions.ToServerControlQueueName).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the minimal station, user and timestamp message over the same control exchange,
        /// routing key, queue and retry settings as login.
        /// </summary>
        public async Task<Result> SendReadyAsync()
        {
            var ready = new FenmeNexWs.Ready
            {
                ClientTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = _rmqConventions.StationId,
                UserId = _userId
            };
            _logger.LogInfo($"RmqConnector prije poruke Ready UserId={ready.UserId}");
            return await _rmqWrapper.SendMessageAsync(ready,
                _rmqConventions.ToServerControlExchangeName,
                _rmqConventions.ToServerControlRoutingKey,
                expirationTimeout: 0,
                retryCount: 3,
                exchangeDurable: _rmqConventions.ToServerControlExchangeDurable,
                queueName: _rmqConventions.ToServerControlQueueName).ConfigureAwait(false);
        }

        /// <summary>
        /// Carries the same three fields as Ready and uses the same control settings, so only the
        /// message type tells the two apart.
        /// </summary>
        public async Task<Result> SendLogoutAsync()
        {
            var logout = new FenmeNexWs.Logout
            {
                ClientTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = _rmqConventions.StationId,
                UserId = _userId
            };
            _logger.LogInfo($"RmqConnector prije poruke Logout UserId={logout.UserId}");
            return await _rmqWrapper.SendMessageAsync(logout,
                _rmqConventions.ToServerControlExchangeName,
                _rmqConventions.ToServerControlRoutingKey,
                expirationTimeout: 0,
                retryCount: 3,
                exchangeDurable: _rmqConventions.ToServerControlExchangeDurable,
                queueName: _rmqConventions.ToServerControlQueueName).ConfigureAwait(false);
        }

        /// <summary>
        /// errorCode and errorMessage go into the message unchanged and unchecked, including null
        /// or empty values. The message also carries ProductVersion.
        /// </summary>
        public async Task<Result> SendProblemAsync(string errorCode, string errorMessage)
        {
            var problem = new FenmeNexWs.Problem
            {
                ClientTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = _rmqConventions.StationId,
                ProductVersion = _rmqConventions.ProductVersion,
                UserId = _userId,
                ErrorCode = errorCode,
                ErrorMessage = errorMessage
            };
            // The log includes the error code and user id but not the error message.
            _logger.LogInfo($"RmqConnector prije poruke Problem ErrorCode={problem.ErrorCode} UserId={problem.UserId}");
            return await _rmqWrapper.SendMessageAsync(problem,
                _rmqConventions.ToServerControlExchangeName,
                _rmqConventions.ToServerControlRoutingKey,
                expirationTimeout: 0,
                retryCount: 3,
                exchangeDurable: _rmqConventions.ToServerControlExchangeDurable,
                queueName: _rmqConventions.ToServerControlQueueName).ConfigureAwait(false);
        }
    }
}
