/*
 * Connects the client to the control bus. It listens on the station's own queue for commands,
 * config responses and answer acknowledgements, and it publishes status reports and config
 * requests to the server. Callers register callbacks and then call StartConsuming; each delivery
 * runs its callback through ExecuteConsumingAction and is acknowledged afterwards, whatever the
 * callback did. Handler threads share an in-flight counter and a stop flag with StopConsuming,
 * which Dispose runs to wait briefly for running callbacks before tearing down the consumers.
 * RegisterActions hooks the config and status command words into a command executor.
 */
using EasyNetQ.Consumer;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using CalraVex.Infrastructure.Rabbit;
using Pelneto.Log;
using Pelneto.Tpl;
using Pelneto.Util;
using CezihClient.Command;
using CezihClient.Config;
using CezihContracts;

namespace CalraVex.Infrastructure.Rabbit
{
    public class FenmeNexControlBusConnector : IFenmeNexControlBusConnector
    {
        readonly string _userId;
        bool _disposed;
        readonly IRmqWrapper _rmqWrapper;
        readonly ILogger _logger;
        /// <summary>
        /// Consumers created by StartConsuming; null before the first call and again after
        /// StopConsuming.
        /// </summary>
        List<IDisposable> _consumers = null;
        readonly CancellationToken _ct;
        /// <summary>
        /// Set to 1 by StopConsuming and read with VolatileRead by the handlers; nothing in this
        /// class sets it back, so once stopping begins every later delivery is skipped.
        /// </summary>
        int _consumingStopRequested;
        /// <summary>
        /// Number of callbacks running right now, changed only through Interlocked so concurrent
        /// handler tasks and StopConsuming see one count.
        /// </summary>
        int _currentActionCount;
        /// <summary>
        /// Each handler reads these fields when a message arrives, so a callback registered or
        /// replaced after StartConsuming still applies to later messages.
        /// </summary>
        Action<ConfigResponse> _onConfigResponseAction = null;
        Action<CommandToClient> _onCommandAction = null;
        Action<AnswerAck> _onAnswerAckAction = null;


        public IRmqConventions RmqConventions { get; }


        public FenmeNexControlBusConnector(string userId, IRmqConventions rmqConventions, IRmqWrapper rmqWrapper, ILogger logger, CancellationToken ct)
        {
            _userId = userId;
            RmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _logger = logger;
            _ct = ct;
        }

        /// <summary>
        /// Stamps the body with the station identity and the current UTC time, overwriting whatever
        /// the caller set, and then publishes it with type status.
        /// </summary>
        public void PublishStatus(StatusResponse body)
        {
            Preconditions.CheckNotNull(body, "body");

            body.StationId = RmqConventions.StationId;
            body.ProductName = RmqConventions.ProductName;
            body.CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow();
            body.RuntimeEnvironment = RmqConventions.RunEnvironment;

            _logger.LogDebug("Publish status");

            // The expiration comes from ExceptionExpirationTimeout, which is 0 in RmqConventions
            // (no expiry); the queue is declared with ControlBusTTL as SendConfigRequest declares
            // it, since the broker refuses a second declare of from_csharp with other arguments.
            _rmqWrapper.SendMessage(body, RmqConventions.ToServerControlExchangeName, RmqConventions.StatusResponseType, RmqConventions.StatusResponseType, RmqConventions.ExceptionExpirationTimeout, RmqConventions.ToServerControlQueueName, RmqConventions.ControlBusTTL);
        }





        /// <summary>
        /// Ensures the station queue exists and is bound to to_csharp with the station binding key,
        /// then attaches one consumer that handles three message types. If setup fails or throws,
        /// it returns null and adds no consumer, so callers must check for null.
        /// </summary>
        public IDisposable StartConsuming()
        {
            if (this._consumers == null)
            {
                this._consumers = new List<IDisposable>();
            }

            EasyNetQ.Topology.Queue queue;
            try
            {
                var queueResult = _rmqWrapper.EnsureConsumeInfrastructure(RmqConventions.ToClientControlQueueName, RmqConventions.ToClientControlExchangeName, RmqConventions.ToClientControlBindingKey, RmqConventions.ControlBusTTL);
                if (queueResult.Failure)
                {
                    return null;
                }

                queue = queueResult.Value;
            }
            catch (Exception x)
            {
                this._logger.LogException("FenmeNexControlBusConnector.StartConsuming", x);
                return null;
            }


            // Each handler runs its callback on a pool task and returns AckAsync, so the message
            // is acknowledged and removed from the queue even when the callback was skipped or
            // faulted.
            var consumer = _rmqWrapper.Consume(queue, x => x
            .Add<CommandToClient>((body, messageInfo) => Task.Run(() =>
            {
                var message = body.Body;
                ExecuteConsumingAction(message, _onCommandAction, nameof(this._onCommandAction));

                return AckStrategies.AckAsync;
            }, _ct))
            .Add<ConfigResponse>((body, messageInfo) => Task.Run(() =>
            {
                var cr = body.Body;
                ExecuteConsumingAction(cr, _onConfigResponseAction, nameof(this._onConfigResponseAction));

                return AckStrategies.AckAsync;
            }, _ct))
            .Add<AnswerAck>((body, messageInfo) => Task.Run(() =>
            {
                var cs = body.Body;
                ExecuteConsumingAction(cs, _onAnswerAckAction, nameof(this._onAnswerAckAction));

                return AckStrategies.AckAsync;
            }, _ct)));

            _logger.LogInfo($"{nameof(FenmeNexControlBusConnector)}.{nameof(StartConsuming)} queue ={RmqConventions.ToClientControlQueueName} exchange={RmqConventions.ToClientControlExchangeName} bindingKey={RmqConventions.ToClientControlBindingKey} ttl={RmqConventions.ControlBusTTL}");

            // Stored so StopConsuming can dispose it; calling StartConsuming again adds a second
            // consumer to the same list.
            _consumers.Add(consumer);

            return consumer;
        }



        /// <summary>
        /// With WaitToStopConsuming at 3, the loop polls every 100 ms, about 30 times at most, and
        /// then disposes the consumers even if callbacks are still running.
        /// </summary>
        void StopConsuming()
        {
            // The flag is raised first so no new callback starts while the in-flight count drains.
            Thread.VolatileWrite(ref this._consumingStopRequested, 1);
            var seconds = RmqConventions.WaitToStopConsuming;
            var timeOut = DateTime.UtcNow + new TimeSpan(0, 0, seconds);  //za bezuvjetan kraj čekanja akcija najkasnije za 3 sekunde

            // čekaj dok se sve akcije ne završe
            while (Thread.VolatileRead(ref this._currentActionCount) > 0 && DateTime.UtcNow < timeOut)
            {
                Thread.Sleep(100); //daj još komadić vremena da akcije završe
            }

            if (this._consumers != null)
            {
                foreach (var consumer in this._consumers)
                {
                    consumer?.GuardedDispose();
                }

                // Dropping the list lets a later StartConsuming create a fresh one.
                this._consumers = null;
            }

            _logger.LogDebug("FenmeNexControlBusConnector StopConsuming");
        }




        /// <summary>
        /// Maps the config command to a new config request from the configurator, and the status
        /// command to a fresh status report for the user given to the constructor. Only exec is
        /// null-checked.
        /// </summary>
        public void RegisterActions(ICommandExecutor exec, IClientConfigurator cfg)
        {
            Preconditions.CheckNotNull(exec, "exec");

            exec.RegisterAction(RmqConventions.RequestConfigCommand, (message) =>
            {
                cfg.RequestConfig();
            });

            exec.RegisterAction(RmqConventions.RequestStatusCommand, (message) =>
            {
                PublishStatus(GetStatus(_userId));
            });
        }



        public void RegisterOnCommandAction(Action<CommandToClient> onCommand)
        {
            this._onCommandAction = onCommand;
        }




        public void RegisterOnConfigResponseAction(Action<ConfigResponse> onResponseAction)
        {
            this._onConfigResponseAction = onResponseAction;
        }


        public void RegisterOnAnswerAckAction(Action<AnswerAck> onAnswerAckAction)
        {
            this._onAnswerAckAction = onAnswerAckAction;
        }

        /// <summary>
        /// Publishes a config request with type config and an expiration of 0, on the same
        /// from_csharp queue and ControlBusTTL that PublishStatus uses.
        /// </summary>
        public void SendConfigRequest(string statusReport, string userId, string appConfigHash = "", string entIkConfigHash = "", string userHash = "", string medicalFacilityHash = "", string stornoConfigHash = "")
        {
            var type = this.RmqConventions.ConfigRequestType;

            var body = new ConfigRequest
            {
                StationId = this.RmqConventions.StationId,
                ProductName = this.RmqConventions.ProductName,
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                RuntimeEnvironment = this.RmqConventions.RunEnvironment,
                StatusReport = statusReport,
                UserId = userId,
                AppConfigHash = appConfigHash,
                EntIkConfigHash = entIkConfigHash,
                UserHash = userHash,
                MedicalFacilityHash = medicalFacilityHash,
                StornoConfigHash = stornoConfigHash
            };

            this._logger.LogDebug($"Sending: {type} for user: {userId}");

            this._rmqWrapper.SendMessage(body, this.RmqConventions.ToServerControlExchangeName, this.RmqConventions.ConfigRequestType, type, 0, this.RmqConventions.ToServerControlQueueName, this.RmqConventions.ControlBusTTL);
        }

        /// <summary>
        /// Runs one callback for a consumed message; if the token is cancelled or a stop was
        /// requested, the message is dropped without a log entry.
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
                // Incremented before the callback and decremented in finally, so the count returns
                // to its earlier value even if the call throws.
                Interlocked.Increment(ref this._currentActionCount);

                AsyncTaskHelpers.ExecuteSynchronously(() =>
                {
                    action(message);
                }).ContinueWith((Task t) =>
                {
                    // SYNC OK
                    ExceptionHelper.SaveException(t.Exception, this._logger, what);
                }, TaskContinuationOptions.OnlyOnFaulted);
            }
            finally
            {
                Interlocked.Decrement(ref this._currentActionCount);
            }
        }


        /// <summary>
        /// Builds a status body from ClientStatusReport.Get; the status command sends this through
        /// PublishStatus, which sets the station fields again.
        /// </summary>
        StatusResponse GetStatus(string userId)
        {
            string statusReport = ClientStatusReport.Get(_logger);

            return new StatusResponse()
            {
                StationId = RmqConventions.StationId,
                ProductName = RmqConventions.ProductName,
                CurrentTs = DateTimeHelper.PyIsoDateTimeUtcNow(),
                RuntimeEnvironment = RmqConventions.RunEnvironment,
                StatusReport = statusReport,

                UserId = userId,
            };
        }

        public void Dispose()
        {
            // SYNC OK
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed guard turns every Dispose call after the first into a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            StopConsuming();

            _logger.LogDebug($"{nameof(FenmeNexControlBusConnector)}.{nameof(Dispose)} finished");
            _disposed = true;
        }
    }
}
