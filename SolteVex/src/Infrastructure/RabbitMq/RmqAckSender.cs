/*
 * Builds sign-request acknowledgements and publishes them over RabbitMQ: one ack for a request's
 * header and one for each content part. Each method stamps the message with the current UTC time
 * and the station id from the injected conventions, and logs it at debug level. It then hands the
 * message to the wrapper and returns the wrapper's Result unchanged.
 */
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Util;

namespace SolteVex.Infrastructure.RabbitMq
{
    public class RmqAckSender : IRmqAckSender
    {
        private readonly IRmqConventions _rmqConventions;
        private readonly IRmqWrapper _rmqWrapper;
        private readonly ILogger _logger;

        public RmqAckSender(IRmqConventions rmqConventions, IRmqWrapper rmqWrapper, ILogger logger)
        {
            _rmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _logger = logger;
        }

        /// <summary>
        /// errorCode and errorMessage default to empty strings, so a caller that omits them sends
        /// an ack with empty error fields.
        /// </summary>
        public Result SendSignRequestHeaderAck(string userId, string fileID, string errorCode = "", string errorMessage = "")
        {
            var signRequestHeaderAck = new SignRequestHeaderAck
            {
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = _rmqConventions.StationId,
                UserId = userId,
                Id = fileID,
                ErrorCode = errorCode,
                ErrorMessage = errorMessage
            };
            _logger.LogDebug($"Prije slanja SignRequestHeaderAck Id={signRequestHeaderAck.Id} ErrorCode={signRequestHeaderAck.ErrorCode}");
            // Pairs the message exchange with the control routing key. With the current
            // conventions both server-bound exchange names are "from_csharp", so the ack lands on
            // the same exchange either way. The expiry is the 600000 ms conventions value.
            var r = _rmqWrapper.SendMessage(signRequestHeaderAck, _rmqConventions.ToServerMessageExchangeName, _rmqConventions.ToServerControlRoutingKey, _rmqConventions.ToServerExpirationTimeoutMs);
            // A failed send is only logged, not thrown, so callers must check the returned Result
            // themselves.
            if (r.Failure)
            {
                _logger.LogError($"SignRequestHeaderAck Id={signRequestHeaderAck.Id} error={r.Error}");
            }
            return r;
        }

        /// <summary>
        /// partNo is copied as-is into Part and marks which content part of the file is
        /// acknowledged.
        /// </summary>
        public Result SendSignRequestContentAck(string userId, string fileID, string partNo, string errorCode = "", string errorMessage = "")
        {
            var signrequestContentAck = new SignRequestContentAck
            {
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                StationId = _rmqConventions.StationId,
                UserId = userId,
                Id = fileID,
                Part = partNo,
                ErrorCode = errorCode,
                ErrorMessage = errorMessage
            };
            _logger.LogDebug($"Prije slanja SignRequestContentAck Id={signrequestContentAck.Id} ErrorCode={signrequestContentAck.ErrorCode}");
            var r = _rmqWrapper.SendMessage(signrequestContentAck, _rmqConventions.ToServerMessageExchangeName, _rmqConventions.ToServerControlRoutingKey, _rmqConventions.ToServerExpirationTimeoutMs);
            if (r.Failure)
            {
                // Logging Part lets failures for different parts of the same file be told apart.
                _logger.LogError($"SignRequestContentAck Id={signrequestContentAck.Id} partNo={signrequestContentAck.Part} error={r.Error}");
            }
            return r;
        }
    }
}
