/*
 * Connects the client to the CEZIH message bus. It consumes MessageForCezih deliveries from a
 * queue named by the caller and publishes answers, sent notices and up/down status to the server.
 * Callers register the MessageForCezih callback and then call StartConsuming; each delivery runs
 * that callback through ExecuteConsumingAction and is acknowledged afterwards. Every send builds a
 * body, logs before sending, publishes to from_csharp with the type string passed twice, logs the
 * outcome and returns whether the publish succeeded instead of throwing. A stop flag and an
 * in-flight counter let StopConsuming, which Dispose also runs, wait briefly for callbacks before
 * disposing consumers.
 */
using EasyNetQ;
using EasyNetQ.Consumer;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Tpl;
using Pelneto.Util;
using CezihContracts.EntIk;
using CezihContracts.Entity;
using CezihContracts;
using System.Globalization;

namespace CalraVex.Infrastructure.Rabbit
{
    public class FenmeNexMessageBusConnector : IFenmeNexMessageBusConnector
    {
        readonly ILogger _logger;
        readonly IRmqWrapper _rmqWrapper;
        /// <summary>
        /// Null until StartConsuming and again after StopConsuming.
        /// </summary>
        List<IDisposable> _consumers = null;

        /// <summary>
        /// Queue name from the constructor; it also forms the binding key, so a queue named Q binds
        /// with Q.#.
        /// </summary>
        readonly string _toClientQueueName;
        readonly CancellationToken _ct;
        /// <summary>
        /// In-flight callback count, changed only through Interlocked.
        /// </summary>
        int _currentActionCount;
        bool _disposed;
        /// <summary>
        /// Any value above zero makes handlers drop new messages; StartConsuming sets it back to zero.
        /// </summary>
        int _consumingStopRequested;
        /// <summary>
        /// The handler reads this on every delivery, so registering or replacing the callback after
        /// StartConsuming affects later messages.
        /// </summary>
        Action<MessageForCezih> _onMessageForCezih = null;
        readonly string _userId;

        public IRmqConventions RmqConventions { get; }


        public FenmeNexMessageBusConnector(string userId, IRmqConventions rmqConventions, IRmqWrapper rmqWrapper, string queueName, ILogger logger, CancellationToken ct)
        {
            _userId = userId;
            RmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _toClientQueueName = queueName;
            _logger = logger;
            _ct = ct;
        }



        /// <summary>
        /// Unlike the control connector, this clears the stop flag, so consumption can restart
        /// after StopConsuming. It returns null and adds no consumer when the queue cannot be
        /// ensured or ensuring it throws.
        /// </summary>
        public IDisposable StartConsuming()
        {
            if (this._consumers == null)
            {
                this._consumers = new List<IDisposable>();
            }

            Thread.VolatileWrite(ref _consumingStopRequested, 0);

            var bindingKey = _toClientQueueName + ".#";

            EasyNetQ.Topology.Queue queue;
            try
            {
                var queueResult = _rmqWrapper.EnsureConsumeInfrastructure(_toClientQueueName, RmqConventions.ToClientMessageExchangeName, bindingKey, RmqConventions.MessageBusTTL);
                if (queueResult.Failure)
                {
                    return null;
                }

                queue = queueResult.Value;
            }
            catch (Exception x)
            {
                this._logger.LogException("FenmeNexMessageBusConnector.StartConsuming", x);
                return null;
            }

            // The handler acknowledges every delivery after ExecuteConsumingAction returns,
            // including deliveries dropped because of cancellation or a stop request, so those
            // messages are not redelivered.
            var consumer = this._rmqWrapper.Consume(queue, x => x
                .Add(new Func<IMessage<MessageForCezih>, MessageReceivedInfo, Task<AckStrategyAsync>>((body, messageInfo) => Task.Run(() =>
                {
                    var message = body.Body;
                    ExecuteConsumingAction(message, _onMessageForCezih, nameof(_onMessageForCezih));

                    return AckStrategies.AckAsync;
                }, _ct))));

            _logger.LogInfo($"{nameof(FenmeNexMessageBusConnector)}.{nameof(StartConsuming)} queue={_toClientQueueName} exchange={RmqConventions.ToClientMessageExchangeName} bindingKey={bindingKey} ttl={RmqConventions.MessageBusTTL}");
            
            
            _consumers.Add(consumer);
            return consumer;
        }



        /// <summary>
        /// Public here, so consumption can stop without disposing. Consumers are disposed after at
        /// most WaitToStopConsuming seconds (3, polled every 100 ms), even if callbacks are still
        /// running.
        /// </summary>
        public void StopConsuming()
        {
            Thread.VolatileWrite(ref _consumingStopRequested, 1);
            var seconds = RmqConventions.WaitToStopConsuming;
            var timeOut = DateTime.UtcNow + new TimeSpan(0, 0, seconds);  //za bezuvjetan kraj čekanja akcija najkasnije za 3 sekunde

            // čekaj dok se sve akcije ne završe
            while (Thread.VolatileRead(ref _currentActionCount) > 0 && DateTime.UtcNow < timeOut)
            {
                Thread.Sleep(100); //daj još komadić vremena da akcije završe
            }

            if (_consumers != null)
            {
                foreach (var consumer in _consumers)
                {
                    consumer?.GuardedDispose();
                }

                _consumers = null;
            }

            _logger.LogInfo($"{nameof(FenmeNexMessageBusConnector)}.{nameof(StopConsuming)}");
        }



        public void RegisterOnMessageForCezihAction(Action<MessageForCezih> onMessageForCezihAction)
        {
            this._onMessageForCezih = onMessageForCezihAction;
        }




        /// <summary>
        /// Takes the server id from the answer data itself; the other overload lets the caller
        /// supply a different one.
        /// </summary>
        public bool SendCezihAnswer(IAnswerTransferData data, string clientStore)
        {
            Preconditions.CheckNotNull(data, "data");

            return SendCezihAnswer(data, data.ServerMsgId, clientStore);
        }



        /// <summary>
        /// Maps the transfer data onto AnswerFromClient, adding this station's id, the given server
        /// id and the store, and returns false rather than throwing when publishing fails.
        /// </summary>
        public bool SendCezihAnswer(IAnswerTransferData data, string serverMsgId, string clientStore)
        {
            Preconditions.CheckNotNull(data, "data");

            var type = this.RmqConventions.AnswerToServerType;

            var message = new AnswerFromClient
            {
                StationId = this.RmqConventions.StationId,
                Xml = data.AnswerXml,
                Data = data.AnswerData,
                IkMessageId = data.IkMessageId,
                IkAnswerId = data.IkAnswerId,
                AckCode = data.AckCode,
                MessageTypeCode = data.MessageTypeCode,
                ReasonCode = data.ReasonCode,
                ResultText = data.ResultText,
                Author = data.Author,
                CezihAnswerType = data.AnswerType,
                ServerMsgId = serverMsgId,
                AnswerFlags = data.AnswerFlags,
                ClientStore = clientStore
            };

            // Used only for the log text: Enum.GetName gives the CezihAnswer member whose value
            // equals AnswerType, or null when none matches, and a null leaves the label empty.
            var answer = Enum.GetName(typeof(CezihContracts.Metadata.CezihAnswer), data.AnswerType);

            var format = $"{answer} to exchange {this.RmqConventions.ToServerMessageExchangeName} (from store {clientStore}): IkAnswerId={data.IkAnswerId} IkMessageId={data.IkMessageId} ServerMsgId={serverMsgId}";

            this._logger.LogDebug($"Before sending {format}");

            // Expiration 0 means no per-message expiry under the conventions, and MessageBusTTL
            // (600000 ms) goes in the last argument, as it does for every send on this bus.
            var result = this._rmqWrapper.SendMessage(message, this.RmqConventions.ToServerMessageExchangeName, type, type, 0, this.RmqConventions.ToServerMessageQueueName, this.RmqConventions.MessageBusTTL);
            
            if (result.Success)
            {
                this._logger.LogInfo($"Sent answer {format}");
            }
            else
            {
                this._logger.LogError($"Cannot send {format}");
            }

            return result.Success;
        }

        /// <summary>
        /// Reports to the server which CEZIH id a stored message received and when it was sent; the
        /// time comes from the entity's Sent2ik.
        /// </summary>
        public bool SendCezihMsgId(ICezihMessageEntity message, string ikMsgId)
        {
            Preconditions.CheckNotNull(message, "message");

            var type = this.RmqConventions.CezihMessageSentType;

            // yyyy-MM-dd HH:mm:ss uses a 24-hour clock with no fraction or offset, in the
            // invariant culture, as the CezihMessageSent field notes.
            var body = new CezihMessageSent
            {
                IkMessageId = ikMsgId,
                Sent2ik = message.Sent2ik.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                ServerMsgId = message.ServerId,
                StationId = this.RmqConventions.StationId
            };

            var format = $"{message.MessageType} to exchange {this.RmqConventions.ToServerMessageExchangeName}: IkMessageId={ikMsgId} ServerMsgId={message.ServerId}";

            this._logger.LogDebug($"Before sending {format}");

            var result = this._rmqWrapper.SendMessage(body, this.RmqConventions.ToServerMessageExchangeName, type, type, 0, this.RmqConventions.ToServerMessageQueueName, this.RmqConventions.MessageBusTTL);

            if (result.Success)
            {
                this._logger.LogInfo($"Sent {format}");
            }
            else
            {
                this._logger.LogError($"Cannot send {format}");
            }

            return result.Success;
        }


        /// <summary>
        /// Sends the same notice as the entity overload but from loose values, for callers that
        /// hold no ICezihMessageEntity; no argument is null-checked here.
        /// </summary>
        public bool SendCezihMsgId(string serverId, DateTime sent2ik, string ikMsgId)
        {
            var type = this.RmqConventions.CezihMessageSentType;

            var body = new CezihMessageSent
            {
                IkMessageId = ikMsgId,
                Sent2ik = sent2ik.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                ServerMsgId = serverId,
                StationId = this.RmqConventions.StationId
            };

            var format = $"CezihMsgId to exchange {this.RmqConventions.ToServerMessageExchangeName} : IkMessageId={ikMsgId} ServerMsgId={serverId}";

            this._logger.LogDebug($"Before sending {format}");

            var result = this._rmqWrapper.SendMessage(body, this.RmqConventions.ToServerMessageExchangeName, type, type, 0, this.RmqConventions.ToServerMessageQueueName, this.RmqConventions.MessageBusTTL);

            if (result.Success)
            {
                this._logger.LogInfo($"Sent {format}");
            }
            else
            {
                this._logger.LogError($"Cannot send {format}");
            }

            return result.Success;
        }


        /// <summary>
        /// Both wrappers send a client_status body carrying the down or up word from
        /// RmqConventions.
        /// </summary>
        public bool SendStatusDown(string userId)
        {
            return SendStatus(userId, RmqConventions.RabbitCezihClientStatusDown);
        }


        public bool SendStatusUp(string userId)
        {
            return SendStatus(userId, RmqConventions.RabbitCezihClientStatusUp);
        }



        /// <summary>
        /// Reports the client state together with the product, station, environment and current UTC
        /// timestamp, and returns false on a failed publish.
        /// </summary>
        public bool SendStatus(string userId, string status)
        {
            var type = RmqConventions.RabbitCezihClientStatusType;

            var body = new ClientStatus
            {
                UserId = _userId,
                Status = status,
                StationId = RmqConventions.StationId,
                ProductName = RmqConventions.ProductName,
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                RuntimeEnvironment = RmqConventions.RunEnvironment
            };

            var format = $"{type} to exchange {RmqConventions.ToServerMessageExchangeName} : status={status}";

            _logger.LogDebug($"Before sending {format}");

            var result = _rmqWrapper.SendMessage(body, RmqConventions.ToServerMessageExchangeName, type, type, 0, RmqConventions.ToServerMessageQueueName, RmqConventions.MessageBusTTL);

            if (result.Success)
            {
                _logger.LogInfo($"Sent {format}");
            }
            else
            {
                _logger.LogError($"Cannot send {format}");
            }

            return result.Success;
        }


        /// <summary>
        /// Skips the callback when the token is cancelled or a stop was requested; otherwise it
        /// counts the callback as in flight while it runs and records any fault through
        /// ExceptionHelper.
        /// </summary>
        void ExecuteConsumingAction<T1>(T1 message, Action<T1> action, string what = "")
        {
            if (this._ct.IsCancellationRequested)
            {
                return;
            }

            if (Thread.VolatileRead(ref this._consumingStopRequested) > 0)
            {
                return;
            }

            this._logger.LogDebug($"ExecuteConsumingAction {what}");

            try
            {
                // Paired with the decrement in finally, so the wait in StopConsuming ends once the
                // running callbacks finish.
                Interlocked.Increment(ref this._currentActionCount);

                AsyncTaskHelpers.ExecuteSynchronously(() =>
                {
                    action(message);
                }).ContinueWith((Task t) =>
                {
                    // SYNC OK
                    ExceptionHelper.SaveException(t.Exception,this._logger,what);
                }, TaskContinuationOptions.OnlyOnFaulted);
            }
            finally
            {
                Interlocked.Decrement(ref this._currentActionCount);
            }
        }



        public void Dispose()
        {
            // SYNC OK
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the first call stops consuming; later calls return immediately.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            
            StopConsuming();

            _logger.LogDebug($"{nameof(FenmeNexMessageBusConnector)}.{nameof(Dispose)} finished");
            _disposed = true;
        }
    }
}
