/*
 * Subscribes to one RabbitMQ queue through IRmqWrapper and EasyNetQ, and passes each typed request
 * to a delegate that the owner registered. The handler's Result decides whether the message is
 * acked or dropped with a nack. The expected order is to construct the dispatcher, register the
 * handlers with the Set... methods, then call ConsumeAsync. ActionRequest messages are control
 * commands handled here: Quit stops consuming and broadcasts a QuitRequest on the message hub,
 * Login resends the login, and other actions go to an optional action delegate. The stop flag and
 * the consumer list are the state shared between the consumer callbacks, StopConsuming and
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.Core.Alm;
using Pelneto.Enarucivanje;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Rabbit;
using Pelneto.Util;
using SolriVik.Infrastructure;
using FenmeNexWs;
using Easy.MessageHub;
using EasyNetQ;
using EasyNetQ.Consumer;
using EasyNetQ.Topology;

namespace Pelneto.Cezdlih
{
    /// <summary>
    /// Routes each request type from the client queue to the handler the owner registered through
    /// the Set... methods. Once consuming is stopped (by a Quit action or Dispose), every later
    /// delivery is acked and not handled.
    /// </summary>
    public class RmqCezdlihRequestDispatcher : IRmqCezdlihRequestDispatcher, IDisposable
    {
        /// <summary>
        /// Used only in the catch block of ActionRequestExecuteAsync, to report exceptions thrown
        /// while a control action runs.
        /// </summary>
        private readonly IAlmReportFileHandler _almReporter;
        private readonly ILogger _logger;
        /// <summary>
        /// Checked only at the start of ActionRequestExecuteAsync. It is not passed to the wrapper,
        /// so cancelling it does not stop the consumer or the typed request handlers.
        /// </summary>
        private readonly CancellationToken _ct;
        /// <summary>
        /// Holds the consumer handles returned by IRmqWrapper.Consume. It is null before the first
        /// successful ConsumeAsync and again after StopConsuming.
        /// </summary>
        private List<IDisposable> _consumers;
        private readonly IRmqConventions _rmqConventions;
        private readonly IRmqWrapper _rmqWrapper;
        /// <summary>
        /// Used for the outbound side of control actions: SendLoginAsync for Login and
        /// SendProblemAsync when an action has no handler.
        /// </summary>
        private readonly IRmqConnector _rmqConnector;
        /// <summary>
        /// Receives the QuitRequest published by the Quit action, so other parts of the program can
        /// shut down.
        /// </summary>
        private readonly IMessageHub _messageHub;
        /// <summary>
        /// Stop flag, 0 while consuming and 1 once stopped. It is read and written with
        /// Thread.VolatileRead/VolatileWrite because consumer callbacks run on other threads than
        /// the one that stops consuming.
        /// </summary>
        private int _consumingStopRequested;
        /// <summary>
        /// Handlers are invoked without a null check, so each must be set before ConsumeAsync
        /// starts delivering that message type.
        /// </summary>
        private Func<LagerRequest, Task<Result>> _onLagerRequest;
        /// <summary>
        /// Same contract as _onLagerRequest. The delegate returns a Result, and a Failure result
        /// decides a nack without requeue.
        /// </summary>
        private Func<NarudzbaRequest, Task<Result>> _onNarudzbaRequest;
        private Func<ObavijestOCijepljenjuRequest, Task<Result>> _onObavijestOCijepljenjuRequest;
        private Func<ObavijestONedolazakNaCijepljenjeRequest, Task<Result>> _onObavijestONedolazakNaCijepljenjeRequest;
        private Func<OtpisRequest, Task<Result>> _onOtpisRequest;
        private Func<OtpremnicaRequest, Task<Result>> _onOtpremnicaRequest;
        private Func<PreuzimanjeOtpremniceRequest, Task<Result>> _onPreuzimanjeOtpremniceRequest;
        private Func<PreuzimanjePlanaImunizacijeRequest, Task<Result>> _onPreuzimanjePlanaImunizacijeRequest;
        private Func<PrijavaNuspojaveCijepljenjaRequest, Task<Result>> _onPrijavaNuspojaveCijepljenjaRequest;
        private Func<PrimkaRequest, Task<Result>> _onPrimkaRequest;
        private Func<SlanjePlanaImunizacijeRequest, Task<Result>> _onSlanjePlanaImunizacijeRequest;
        private Func<UpitOCijepnomKartonuOsobeRequest, Task<Result>> _onUpitOCijepnomKartonuOsobeRequest;
        private Func<OtkazivanjeObavijestOCijepljenjeRequest, Task<Result>> _onOtkazivanjeObavijestOCijepljenjeRequest;
        private Func<EnarucivanjeListaNarucenihRequest, Task<Result>> _onEnarucivanjeListaNarucenihRequest;
        /// <summary>
        /// The delegate for the CovidImporter request type. It is set through
        /// SetOnCovidImporterRequest and invoked like the other typed handlers.
        /// </summary>
        private Func<CovidImporter.CovidImporterRequest, Task<Result>> _onCovidImporterRequest;
        /// <summary>
        /// Unlike the typed handlers, this field is checked for null before use. If it is not set,
        /// unknown actions are reported to the server as ERR_UNKNOWN_ACTION. It returns nothing, so
        /// it cannot affect the ack.
        /// </summary>
        private Action<ActionRequest> _onActionRequest;
        /// <summary>
        /// Set only by Dispose(true), so the managed cleanup runs once.
        /// </summary>
        private bool _disposed;

        #region Constructor 
        /// <summary>
        /// Only stores the dependencies. No queue is declared and no consumer is started until
        /// ConsumeAsync is called.
        /// </summary>
        public RmqCezdlihRequestDispatcher(IRmqConventions rmqConventions, IRmqWrapper rmqWrapper,
            IRmqConnector rmqConnector, IMessageHub messageHub, IAlmReportFileHandler almReporter, ILogger logger, CancellationToken ct)
        {
            _rmqConventions = rmqConventions;
            _rmqWrapper = rmqWrapper;
            _rmqConnector = rmqConnector;
            _messageHub = messageHub;
            _almReporter = almReporter;
            _logger = logger;
            _ct = ct;
        }
        #endregion

        #region Metode koje se pozivaju nakon kreiranja instance
        /// <inheritdoc />
        public async Task<Result> ConsumeAsync()
        {
            // Prefix used in this method's log lines.
            var operation = $@"{nameof(RmqCezdlihRequestDispatcher)}.{nameof(ConsumeAsync)}";
            // Declares the queue and exchange and binds them with the routing key before
            // consuming. The exchange's durability is taken from the to-server exchange setting;
            // the queue is durable and kept as the to-client conventions say, so requests sent
            // while the program is down wait for it.
            var queueResult = await _rmqWrapper.EnsureConsumeInfrastructureAsync(
                queueName: _rmqConventions.ToClientMessageQueueName,
                exchangeName: _rmqConventions.ToClientMessageExchangeName,
                routingKey: _rmqConventions.ToClientMessageRoutingKey,
                exchangeDurable: _rmqConventions.ToServerMessageExchangeDurable,
                queueDurable: _rmqConventions.ToClientMessageQueueDurable,
                queueAutoDelete: _rmqConventions.ToClientMessageQueueAutoDelete)
                .ConfigureAwait(false);
            // If the infrastructure cannot be ensured, no consumer is registered and the error
            // goes back to the caller.
            if (queueResult.Failure)
            {
                // The log line names only the queue, while the underlying cause travels in
                // queueResult.Error.
                _logger.LogError($@"{operation}: ne mogu pristupiti do rmq: queue={_rmqConventions.ToClientMessageQueueName}");
                // The wrapper's error is passed on unchanged, so the caller sees the original
                // reason rather than a generic message.
                return Result.Fail(queueResult.Error);
            }
            // The queue handle returned by the wrapper is what the consumer below subscribes to.
            var queueToClient = queueResult.Value;
            // Reset to null by StopConsuming, so a later ConsumeAsync call starts a fresh list.
            if (_consumers == null)
            {
                // The stop flag is never reset to 0. A ConsumeAsync call after a Quit or Dispose
                // still registers a consumer, but that consumer acks every message without calling
                // any handler.
                _consumers = new List<IDisposable>();
            }
            // One consumer serves every message type, and EasyNetQ picks the handler by the
            // message's type. Adding a request type needs both a handler here and a matching
            // Set... method.
            var consumer = _rmqWrapper.Consume(queueToClient, x =>
            {

                // Every typed handler below has the same shape: read the stop flag, await the
                // registered delegate with the deserialized body, and return an ack strategy. The
                // properties and the token are not used. Trace: flag 0 and the handler returns Ok
                // gives Ack; flag 0 and the handler returns a failure gives NackWithoutRequeue;
                // flag 1 gives Ack with no handler call.
                x.Add(async (IMessage<LagerRequest> body, MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        // After a stop, the message is acked without handling so it is not
                        // redelivered to this client.
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            // The field is read at delivery time, not when the consumer is built,
                            // so the delegate used is whichever was set last.
                            var result = await _onLagerRequest(body.Body)
                                .ConfigureAwait(false);
                            // Only a Result marked Failure leads to a nack. A successful Result
                            // falls through to the ack below.
                            if (result.Failure)
                            {
                                // A failed handler result drops the message rather than requeueing
                                // it. This prevents an endless redelivery loop, but the request is
                                // lost to this queue.
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }

                        // Reached in two cases: the handler succeeded, or consuming had been
                        // stopped and the message was skipped.
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<NarudzbaRequest> body, MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            // Same flow as the LagerRequest handler, for NarudzbaRequest
                            // deliveries.
                            var result = await _onNarudzbaRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<ObavijestOCijepljenjuRequest> body,
                        MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            // Same flow as the LagerRequest handler, for
                            // ObavijestOCijepljenjuRequest deliveries.
                            var result = await _onObavijestOCijepljenjuRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                }).Add(async (IMessage<ObavijestONedolazakNaCijepljenjeRequest> body,
                        MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            var result = await _onObavijestONedolazakNaCijepljenjeRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<OtpisRequest> body, MessageReceivedInfo properties,
                        CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            // Same flow as the LagerRequest handler, for OtpisRequest deliveries.
                            var result = await _onOtpisRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<OtpremnicaRequest> body, MessageReceivedInfo properties,
                        CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            var result = await _onOtpremnicaRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<PreuzimanjeOtpremniceRequest> body,
                        MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            // Same flow as the LagerRequest handler, for
                            // PreuzimanjeOtpremniceRequest deliveries.
                            var result = await _onPreuzimanjeOtpremniceRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<PreuzimanjePlanaImunizacijeRequest> body,
                        MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            var result = await _onPreuzimanjePlanaImunizacijeRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<PrijavaNuspojaveCijepljenjaRequest> body,
                        MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            // Same flow as the LagerRequest handler, for
                            // PrijavaNuspojaveCijepljenjaRequest deliveries.
                            var result = await _onPrijavaNuspojaveCijepljenjaRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<PrimkaRequest> body, MessageReceivedInfo properties,
                        CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            var result = await _onPrimkaRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<SlanjePlanaImunizacijeRequest> body,
                        MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            // Same flow as the LagerRequest handler, for
                            // SlanjePlanaImunizacijeRequest deliveries.
                            var result = await _onSlanjePlanaImunizacijeRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<UpitOCijepnomKartonuOsobeRequest> body,
                        MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            var result = await _onUpitOCijepnomKartonuOsobeRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<OtkazivanjeObavijestOCijepljenjeRequest> body,
                        MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            // Same flow as the LagerRequest handler, for
                            // OtkazivanjeObavijestOCijepljenjeRequest deliveries.
                            var result = await _onOtkazivanjeObavijestOCijepljenjeRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<EnarucivanjeListaNarucenihRequest> body,
                        MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            // Same flow as the LagerRequest handler, for
                            // EnarucivanjeListaNarucenihRequest deliveries.
                            var result = await _onEnarucivanjeListaNarucenihRequest(body.Body)
                                .ConfigureAwait(false);
                            if (result.Failure)
                            {
                                return AckStrategies.NackWithoutRequeueAsync;
                            }
                        }
                        return AckStrategies.AckAsync;
                    }
                })
                .Add(async (IMessage<CovidImporter.CovidImporterRequest> body, 
                            MessageReceivedInfo properties, CancellationToken messageInfo) => 
                        {
                            // Written without the extra inner block that the other handlers use,
                            // but it behaves the same way: stop check, await the delegate, nack on
                            // failure, otherwise ack.
                            if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                            {
                                var result = await _onCovidImporterRequest(body.Body)
                                                        .ConfigureAwait(false);
                                if (result.Failure)
                                {
                                    return AckStrategies.NackWithoutRequeueAsync;
                                }
                            }

                            return AckStrategies.AckAsync;
                        })
                .Add(async (IMessage<FenmeNexWs.ActionRequest> body, 
                        MessageReceivedInfo properties, CancellationToken messageInfo)
                    =>
                {
                    {
                        // Action requests go through ActionRequestExecuteAsync, which decides the
                        // ack itself. Its exceptions are caught there, so this path always acks.
                        if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
                        {
                            // The ack strategy chosen by ActionRequestExecuteAsync is returned as
                            // is. Unlike the typed handlers, this path has no Failure-based nack.
                            return await ActionRequestExecuteAsync(body.Body)
                                .ConfigureAwait(false);
                        }

                        return AckStrategies.AckAsync;
                    }
                });
            });
            // The ttl value logged comes from the to-server expiration setting, even though the
            // queue, exchange and binding key logged are the to-client ones.
            _logger.LogInfo(
                $@"{operation} queue={_rmqConventions.ToClientMessageQueueName} exchange={_rmqConventions.ToClientMessageExchangeName} bindingKey={_rmqConventions.ToClientMessageRoutingKey} ttl={_rmqConventions.ToServerMessageExpirationTimeout}");
            // Kept so StopConsuming can dispose it. Each ConsumeAsync call adds another consumer
            // on the same queue.
            _consumers.Add(consumer);
            // Success means only that the infrastructure was ensured and a consumer was
            // registered. It says nothing about whether any handler is set.
            return Result.Ok();
        }
        #endregion

        #region Pozivi metoda iz nadklase na zahtjeve
        /// <inheritdoc />
        public void SetOnLagerRequestAction(Func<LagerRequest, Task<Result>> onLagerRequest)
        {
            // A later call replaces the earlier delegate. Because the consumer callback reads the
            // field on each delivery, a replacement made after ConsumeAsync applies to the
            // deliveries that follow.
            _onLagerRequest = onLagerRequest;
        }

        /// <inheritdoc />
        public void SetOnNarudzbaRequestAction(Func<NarudzbaRequest, Task<Result>> onNarudzbaRequest)
        {
            // Plain replacement, as in SetOnLagerRequestAction.
            _onNarudzbaRequest = onNarudzbaRequest;
        }

        /// <inheritdoc />
        public void SetOnObavijestOCijepljenjuRequest(Func<ObavijestOCijepljenjuRequest, Task<Result>> onObavijestOCijepljenjuRequest)
        {
            // Plain replacement, as in SetOnLagerRequestAction.
            _onObavijestOCijepljenjuRequest = onObavijestOCijepljenjuRequest;
        }

        /// <inheritdoc />
        public void SetOnObavijestONedolazakNaCijepljenjeRequestAction(Func<ObavijestONedolazakNaCijepljenjeRequest, Task<Result>> onObavijestONedolazakNaCijepljenjeRequest)
        {
            _onObavijestONedolazakNaCijepljenjeRequest = onObavijestONedolazakNaCijepljenjeRequest;
        }

        /// <inheritdoc />
        public void SetOnOtpisRequestAction(Func<OtpisRequest, Task<Result>> onOtpisRequest)
        {
            // Plain replacement, as in SetOnLagerRequestAction.
            _onOtpisRequest = onOtpisRequest;
        }

        /// <inheritdoc />
        public void SetOnOtpremnicaRequestAction(Func<OtpremnicaRequest, Task<Result>> onOtpremnicaRequest)
        {
            _onOtpremnicaRequest = onOtpremnicaRequest;
        }

        /// <inheritdoc />
        public void SetOnPreuzimanjeOtpremniceRequestAction(Func<PreuzimanjeOtpremniceRequest, Task<Result>> onPreuzimanjeOtpremniceRequest)
        {
            _onPreuzimanjeOtpremniceRequest = onPreuzimanjeOtpremniceRequest;
        }

        /// <inheritdoc />
        public void SetOnPreuzimanjePlanaImunizacijeRequestAction(Func<PreuzimanjePlanaImunizacijeRequest, Task<Result>> onPreuzimanjePlanaImunizacijeRequest)
        {
            // Plain replacement, as in SetOnLagerRequestAction.
            _onPreuzimanjePlanaImunizacijeRequest = onPreuzimanjePlanaImunizacijeRequest;
        }

        /// <inheritdoc />
        public void SetOnPrijavaNuspojaveCijepljenjaRequestAction(Func<PrijavaNuspojaveCijepljenjaRequest, Task<Result>> onPrijavaNuspojaveCijepljenjaRequest)
        {
            _onPrijavaNuspojaveCijepljenjaRequest = onPrijavaNuspojaveCijepljenjaRequest;
        }

        /// <inheritdoc />
        public void SetOnPrimkaRequestAction(Func<PrimkaRequest, Task<Result>> onPrimkaRequest)
        {
            _onPrimkaRequest = onPrimkaRequest;
        }

        /// <inheritdoc />
        public void SetOnSlanjePlanaImunizacijeRequestAction(Func<SlanjePlanaImunizacijeRequest, Task<Result>> onSlanjePlanaImunizacijeRequest)
        {
            // Plain replacement, as in SetOnLagerRequestAction.
            _onSlanjePlanaImunizacijeRequest = onSlanjePlanaImunizacijeRequest;
        }

        /// <inheritdoc />
        public void SetOnUpitOCijepnomKartonuOsobeRequestAction(Func<UpitOCijepnomKartonuOsobeRequest, Task<Result>> onUpitOCijepnomKartonuOsobeRequest)
        {
            _onUpitOCijepnomKartonuOsobeRequest = onUpitOCijepnomKartonuOsobeRequest;
        }

        /// <inheritdoc />
        public void SetOnOtkazivanjeObavijestOCijepljenjeRequestAction(Func<OtkazivanjeObavijestOCijepljenjeRequest, Task<Result>> onOtkazivanjeObavijestOCijepljenjeRequest)
        {
            _onOtkazivanjeObavijestOCijepljenjeRequest = onOtkazivanjeObavijestOCijepljenjeRequest;
        }

        /// <inheritdoc />
        public void SetOnEnarucivanjeListaNarucenihRequest(Func<EnarucivanjeListaNarucenihRequest, Task<Result>> onEnarucivanjeListaNarucenihRequest) 
        {
            // Plain replacement, as in SetOnLagerRequestAction.
            _onEnarucivanjeListaNarucenihRequest = onEnarucivanjeListaNarucenihRequest;
        }

        /// <inheritdoc />
        public void SetOnCovidImporterRequest(Func<CovidImporter.CovidImporterRequest, Task<Result>> onCovidImporterRequest)
        {
            // Plain replacement, as in SetOnLagerRequestAction.
            _onCovidImporterRequest = onCovidImporterRequest;
        }

        /// <inheritdoc />
        public void SetActionRequestAction(Action<ActionRequest> onActionRequest)
        {
            // Leaving this unset is a valid state. ActionRequestExecuteAsync then answers unknown
            // actions with an ERR_UNKNOWN_ACTION problem instead of calling a handler.
            _onActionRequest = onActionRequest;
        }
        #endregion 

        #region privatne metode
        /// <summary>
        /// Handles control commands. Quit stops consuming and broadcasts a QuitRequest. Login
        /// resends the login. Any other action goes to the registered action handler, or, if none
        /// is set, an ERR_UNKNOWN_ACTION problem is reported to the server. It always acks, even on
        /// exception, so a bad command is never redelivered.
        /// </summary>
        private async Task<AckStrategyAsync> ActionRequestExecuteAsync(ActionRequest actionRequest)
        {
            // During shutdown the command is acked and ignored.
            if (_ct.IsCancellationRequested)
            {
                // Skipping also covers Quit and Login. Once the token is cancelled, no QuitRequest
                // is published and StopConsuming is not called from this path.
                return AckStrategies.AckAsync;
            }
            try
            {
                // Logged before dispatch, so the action name is in the log even if the branch
                // below throws.
                _logger.LogDebug("RmqConnector.ActionRequestExecuteAsync " + actionRequest.Action);
                // This is an exact, case-sensitive string comparison. An action such as "quit"
                // does not match and falls through to the action handler or the unknown-action
                // problem.
                if (actionRequest.Action == "Quit")
                {
                    // -1 means no wait time was given. Data "30" gives 30, while empty or
                    // non-numeric Data keeps -1 (the non-numeric case is logged).
                    var quitWaitTime = -1;
                    // A null, empty or whitespace-only Data skips parsing, so quitWaitTime stays
                    // -1.
                    if (!string.IsNullOrWhiteSpace(actionRequest.Data))
                    {
                        // int.TryParse with default styles accepts a leading sign and surrounding
                        // whitespace. For example, " 45" gives 45 and "-5" gives -5, while "30s"
                        // fails and is only logged.
                        if (!int.TryParse(actionRequest.Data, out var quitWaitTimeSecs))
                        {
                            _logger.LogInfo($@"ActionRequestExecuteAsync Quit parametar Data={actionRequest.Data} ignoriram.");
                        }
                        else
                        {
                            // The parsed value is used as given, with no range check. Any integer,
                            // including negatives, is passed on in the QuitRequest.
                            quitWaitTime = quitWaitTimeSecs;
                            _logger.LogInfo($"{nameof(ActionRequestExecuteAsync)} Quit maxWaitForCezdlihResponse={quitWaitTime}");
                        }
                    }

                    // Consumers are stopped before the quit is published, so no new requests start
                    // while subscribers shut down.
                    StopConsuming();

                    // The QuitRequest carries -1 or the parsed number. What subscribers do with it
                    // happens in their own handlers.
                    _messageHub.Publish(new QuitRequest(quitWaitTime));

                    // Quit is acked here so that this message is not delivered again once
                    // consuming has stopped.
                    return AckStrategies.AckAsync;
                }

                // Matched exactly like Quit. Only actions other than these two reach the
                // registered action delegate.
                if (actionRequest.Action == "Login")
                {
                    // Awaited, so a failure to send throws into the catch block below, and the
                    // message is still acked.
                    await _rmqConnector
                        .SendLoginAsync()
                        .ConfigureAwait(false);
                    return AckStrategies.AckAsync;
                }

                if (_onActionRequest != null)
                {
                    // Invoked synchronously and not awaited. Any exception it throws is caught
                    // below and reported.
                    _onActionRequest(actionRequest);
                }
                else
                {
                    // The problem report sends the ERR_UNKNOWN_ACTION code together with the
                    // action name that was not recognized.
                    await _rmqConnector
                        .SendProblemAsync(@"ERR_UNKNOWN_ACTION", actionRequest.Action)
                        .ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported and logged, not rethrown. The message is still acked
                // below.
                _almReporter.WriteAlmReport(e);
                // The exception is tagged with the ActionRequest type name rather than with the
                // action string.
                ExceptionHelper.SaveException(e, _logger, nameof(ActionRequest));
            }

            // Shared exit for the action-handler branch, the unknown-action branch and the catch
            // block, so every non-Quit, non-Login path acks here.
            return AckStrategies.AckAsync;
        }

        /// <summary>
        /// Idempotent: only the first call sets the flag and disposes the consumers. Later calls,
        /// such as a Quit followed by Dispose, do nothing.
        /// </summary>
        private void StopConsuming()
        {
            // A flag value of 1 or more means stopping has already happened, so the whole body is
            // skipped.
            if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
            {
                // The flag is set before disposing, so deliveries already in flight ack without
                // handling.
                Thread.VolatileWrite(ref _consumingStopRequested, 1);
                // The list is null if ConsumeAsync never got past infrastructure setup, or if a
                // previous stop already cleared it.
                if (_consumers != null)
                {
                    // Disposes every consumer registered by repeated ConsumeAsync calls, not only
                    // the most recent one.
                    foreach (var x in _consumers)
                    {
                        // GuardedDispose is used on each consumer so one failing dispose does not
                        // stop the rest from being released.
                        x.GuardedDispose();
                    }

                    // Dropping the list means a second stop finds nothing to dispose, and the next
                    // ConsumeAsync starts a new list.
                    _consumers = null;
                }

                // Logged only on the call that actually stops consuming.
                _logger.LogDebug(@"RmqCezdlihRequestDispatcher.StopConsuming");
            }
        }

        #endregion

        #region "Dispose"
        /// <inheritdoc />
        public void Dispose()
        {
            // Runs the managed cleanup path, which stops consuming if a Quit action has not
            // already done so.
            Dispose(true);
            // No finalizer is declared in this class, so this call matters only for a derived
            // class that adds one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only managed cleanup is done. With disposing false, nothing is released and _disposed
        /// stays false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // A repeat Dispose returns at once, so the shutdown log line below is written once.
            if (_disposed)
            {
                return;
            }

            // With disposing false, nothing here runs, and a later Dispose(true) will still
            // perform the cleanup.
            if (disposing)
            {
                // Stops the consumers and sets the stop flag. Deliveries still in progress then
                // ack without calling handlers.
                StopConsuming();
                // Written on both paths: after a Quit stopped consuming, and when this call did
                // the stopping itself.
                _logger.LogInfo(@"RmqCezdlihRequestDispatcher.Dispose finished");
                // Set only after StopConsuming returns. If StopConsuming throws, a later Dispose
                // call tries the cleanup again.
                _disposed = true;
            }
        }
        #endregion
    }
}
