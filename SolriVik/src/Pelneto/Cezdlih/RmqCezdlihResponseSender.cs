/*
 * Publishes a StandardResponse to RabbitMQ through the injected wrapper, taking the exchange,
 * routing key, queue name and exchange durability from the conventions object. It logs the user
 * and message ids before sending and returns the wrapper's Result unchanged.
 */
using Pelneto.Log;
using Pelneto.Rabbit;

using System.Threading.Tasks;

using System;
using Pelneto.FailureHandling;
using EasyNetQ;

namespace Pelneto.Cezdlih
{
    /// <inheritdoc />
    public class RmqCezdlihResponseSender : IRmqCezdlihResponseSender
    {
        /// <summary>
        /// Read on every send, so the conventions decide where each response is routed.
        /// </summary>
        private readonly IRmqConventions _rmqConventions;
        private readonly IRmqWrapper _rmqWrapper;
        private readonly ILogger _logger;
        #region Constructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        public RmqCezdlihResponseSender(IRmqConventions rmqConventions, 
                IRmqWrapper rmqWrapper, ILogger logger)
        {
            _rmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _logger = logger;
        }
        #endregion

        #region Implementacija metoda general sender

        /// <inheritdoc />
        public async Task<Result> SendStandardResponseAsync(StandardResponse message)
        {
            // Logged before the send, so the entry exists even if publishing fails or throws.
            _logger.LogInfo($@"RmqCezdlihResponseSender prije poruke StandardResponse UserId={message.UserId} PorukaID={message.PorukaId}");
            // Asks the wrapper for three retries; ConfigureAwait(false) lets the continuation run
            // without the captured context.
            return await _rmqWrapper.SendMessageAsync(mesage: message,
                    exchangeName: _rmqConventions.ToServerMessageExchangeName,
					routingKey: _rmqConventions.ToServerMessageRoutingKey, 
					expirationTimeout: 0,
					retryCount: 3,
					exchangeDurable: _rmqConventions.ToServerMessageExchangeDurable,
					queueName: _rmqConventions.ToServerMessageQueueName, 
                    perQueueTtl: 0)
                .ConfigureAwait(false);
        }
        #endregion
    }
}
