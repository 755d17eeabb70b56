/*
 * Consumes request messages from a RabbitMQ queue and passes each typed request to the handler
 * registered through the Set methods, turning the handler's Result into an ack or a nack.
 * ConsumeAsync first ensures the queue, exchange and binding exist, then registers one consumer
 * and keeps it in _consumers. The four ITI handlers are called without a null check, so they must
 * be set before messages start arriving. The _consumingStopRequested flag is shared between the
 * message callbacks and StopConsuming; once it is set, messages are acked without being handled. A
 * Quit action or Dispose stops consuming, and Quit also publishes a QuitRequest on the message
 * hub.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.JaldenoClient;
using Pelneto.Rabbit;
using Pelneto.Util;
using EasyNetQ.Consumer;
using Easy.MessageHub;
using EasyNetQ.Topology;

namespace Pelneto.Jaldeno
{
	/// <summary>
	/// Cita rabbit queue.
	/// </summary>
	public class RmqRequestDispatcher : IRmqRequestDispatcher, IDisposable
	{
		readonly IAlmReportFileHandler _almReporter;
		readonly ILogger _logger;
		/// <summary>
		/// Only checked for action requests: once cancellation is requested, they are acked and
		/// dropped.
		/// </summary>
		readonly CancellationToken _ct;

		/// <summary>
		/// Created on the first ConsumeAsync call, and each call adds one consumer. StopConsuming
		/// disposes them all and sets the list back to null.
		/// </summary>
		List<IDisposable> _consumers;

		readonly IRmqConventions _rmqConventions;
		readonly IRmqWrapper _rmqWrapper;
		readonly IRmqConnector _rmqConnector;
		readonly IMessageHub _messageHub;

		/// <summary>
		/// Holds 0 while consuming and 1 after StopConsuming. It is read and written with volatile
		/// operations because the message callbacks run on consumer threads.
		/// </summary>
		int _consumingStopRequested;

		//event handlers koji se postavljaju nakon sto je objekt konstruiran.
		Func<JaldenoITI18Request, Task<Result>> _onJaldenoITI18Request;
		Func<JaldenoITI41Request, Task<Result>> _onJaldenoITI41Request;
		Func<JaldenoITI43Request, Task<Result>> _onJaldenoITI43Request;
		Func<JaldenoITI57Request, Task<Result>> _onJaldenoITI57Request;
		Action<ActionRequest> _onActionRequest;

		public RmqRequestDispatcher(IRmqConventions rmqConventions, IRmqWrapper rmqWrapper,
			IRmqConnector rmqConnector, IMessageHub messageHub, IAlmReportFileHandler almReporter, ILogger logger,
			CancellationToken ct)
		{
			_rmqConventions = rmqConventions;
			_rmqWrapper = rmqWrapper;
			_rmqConnector = rmqConnector;
			_messageHub = messageHub;
			_almReporter = almReporter;
			_logger = logger;
			_ct = ct;
		}

		public async Task<Result> ConsumeAsync()
		{
			string op = "RmqRequestDispatcher.ConsumeAsync";

			// If setting up the queue fails, the method returns the error and no consumer is
			// started.
			var initRes = await _rmqWrapper
				.EnsureConsumeInfrastructureAsync(_rmqConventions.ToClientMessageQueueName, 
					_rmqConventions.ToClientMessageExchangeName,
					_rmqConventions.ToClientMessageRoutingKey,
					0, 
					true,
					exchangeDurable: _rmqConventions.ToServerMessageExchangeDurable, 
					false)
				.ConfigureAwait(false);

			if (initRes.Failure)
			{
				_logger.LogError(op + ": ne mogu pristupiti do rmq: queue=" + _rmqConventions.ToClientMessageQueueName);
				return Result.Fail(initRes.Error);
			}

			Queue queue = initRes.Value;

			// Repeated ConsumeAsync calls add consumers to the same list. After StopConsuming
			// nulls it, a later call starts a fresh list.
			if (_consumers == null)
			{
				_consumers = new List<IDisposable>();
			}

			// Start consuming
			IDisposable consumer = _rmqWrapper.Consume(queue,
				x => x.Add<JaldenoITI18Request>(async (body, properties, messageInfo) =>
					{
						// Every typed callback follows the same pattern. After a stop request, the
						// message is acked without calling the handler, so it leaves the queue
						// instead of being redelivered. A failed Result nacks without requeue, so
						// that message is not retried either.
						if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
						{
							var res = await _onJaldenoITI18Request(body.Body).ConfigureAwait(false);
							if (res.Failure)
							{
								return AckStrategies.NackWithoutRequeueAsync;
							}
						}

						return AckStrategies.AckAsync;
					})
					.Add<JaldenoITI41Request>(async (body, properties, messageInfo) =>
					{
						if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
						{
							var res = await _onJaldenoITI41Request(body.Body).ConfigureAwait(false);
							if (res.Failure)
							{
								return AckStrategies.NackWithoutRequeueAsync;
							}
						}

						return AckStrategies.AckAsync;
					})
					.Add<JaldenoITI43Request>(async (body, properties, messageInfo) =>
					{
						if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
						{
							var res = await _onJaldenoITI43Request(body.Body).ConfigureAwait(false);
							if (res.Failure)
							{
								return AckStrategies.NackWithoutRequeueAsync;
							}
						}

						return AckStrategies.AckAsync;
					})
					.Add<JaldenoITI57Request>(async (body, properties, messageInfo) =>
					{
						if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
						{
							var res = await _onJaldenoITI57Request(body.Body).ConfigureAwait(false);
							if (res.Failure)
							{
								return AckStrategies.NackWithoutRequeueAsync;
							}
						}

						return AckStrategies.AckAsync;
					})
					.Add<ActionRequest>(async (body, properties, messageInfo) =>
					{
						if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
						{
							// Action requests skip the Result check because
							// ActionRequestExecuteAsync chooses the ack strategy itself.
							return await ActionRequestExecuteAsync(body.Body).ConfigureAwait(false);
						}

						return AckStrategies.AckAsync;
					}));

			_logger.LogInfo($"{op} queue={this._rmqConventions.ToClientMessageQueueName} " +
			                $"exchange={this._rmqConventions.ToClientMessageExchangeName} " +
			                $"bindingKey={this._rmqConventions.ToClientMessageRoutingKey} " +
			                $"ttl={this._rmqConventions.ToServerMessageExpirationTimeout}");

			// Kept so that StopConsuming can dispose it later.
			_consumers.Add(consumer);

			return Result.Ok();
		}

		public void SetOnITI18Request(Func<JaldenoITI18Request, Task<Result>> onJaldenoITI18Request)
		{
			this._onJaldenoITI18Request = onJaldenoITI18Request;
		}

		public void SetOnITI41Request(Func<JaldenoITI41Request, Task<Result>> onJaldenoITI41Request)
		{
			this._onJaldenoITI41Request = onJaldenoITI41Request;
		}

		public void SetOnITI43Request(Func<JaldenoITI43Request, Task<Result>> onJaldenoITI43Request)
		{
			this._onJaldenoITI43Request = onJaldenoITI43Request;
		}

		public void SetOnITI57Request(Func<JaldenoITI57Request, Task<Result>> onJaldenoITI57Request)
		{
			this._onJaldenoITI57Request = onJaldenoITI57Request;
		}

		public void SetActionRequestAction(Action<ActionRequest> onActionRequest)
		{
			this._onActionRequest = onActionRequest;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Does its work only once: after a Quit has set the flag, a later call from Dispose
		/// returns without doing anything. The flag is set before the consumers are disposed, so
		/// callbacks already in flight ack without handling.
		/// </summary>
		void StopConsuming()
		{
			if (Thread.VolatileRead(ref _consumingStopRequested) < 1)
			{
				Thread.VolatileWrite(ref _consumingStopRequested, 1);

				if (_consumers != null)
				{
					foreach (var consumer in _consumers)
					{
						consumer.GuardedDispose();
					}

					_consumers = null;
				}

				_logger.LogDebug("RmqRequestDispatcher.StopConsuming");
			}
		}

		async Task<AckStrategyAsync> ActionRequestExecuteAsync(ActionRequest actionRequest)
		{
			// Once the token is cancelled, every action, including Quit, is acked without being
			// executed.
			if (_ct.IsCancellationRequested)
			{
				return AckStrategies.AckAsync;
			}
			
			try
			{
				_logger.LogDebug("RmqConnector.ActionRequestExecuteAsync " + actionRequest.Action);

				// Action names are matched exactly and are case-sensitive.
				if (actionRequest.Action == "Quit")
				{
					// Stays -1 when Data is empty or not an integer. For example, Data "5000"
					// gives 5000, while "abc" is logged and leaves -1.
					int maxWaitForCezdlihResponse = -1;
					if (!String.IsNullOrWhiteSpace(actionRequest.Data))
					{
						if (!Int32.TryParse(actionRequest.Data, out int parsed))
						{
							_logger.LogInfo("ActionRequestExecuteAsync Quit parametar Data=" +
							                actionRequest.Data + " ignoriram.");
						}
						else
						{
							maxWaitForCezdlihResponse = parsed;
							_logger.LogInfo(
								$"{nameof(ActionRequestExecuteAsync)} {actionRequest.Action} maxWaitForCezdlihResponse={maxWaitForCezdlihResponse}");
						}
					}

					// Consuming stops before the QuitRequest is published, so no further requests
					// are handled while the quit proceeds.
					StopConsuming();

					_messageHub.Publish(new QuitRequest(maxWaitForCezdlihResponse));
					return AckStrategies.AckAsync;
				}

				if (actionRequest.Action == "Login")
				{
					await _rmqConnector.SendLoginAsync().ConfigureAwait(false);
					return AckStrategies.AckAsync;
				}

				// Any other action goes to the registered action callback, or is reported as
				// ERR_UNKNOWN_ACTION when no callback is set.
				if (_onActionRequest != null)
				{
					_onActionRequest(actionRequest);
				}
				else
				{
					await _rmqConnector.SendProblemAsync("ERR_UNKNOWN_ACTION", actionRequest.Action)
						.ConfigureAwait(false);
				}
			}
			catch (Exception e)
			{
				// Exceptions are reported and logged, but the message is still acked at the end,
				// so a failing action is not redelivered.
				_almReporter.WriteAlmReport(e, AlmCategory.Jaldeno, "", "", "");
				ExceptionHelper.SaveException(e, _logger, "ActionRequest");
			}

			return AckStrategies.AckAsync;
		}

		/// <summary>
		/// Work happens, and _disposed is set, only when disposing is true; any later Dispose call
		/// returns early.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				StopConsuming();
				_logger.LogInfo("RmqRequestDispatcher.Dispose finished");
				_disposed = true;
			}
		}

		private bool _disposed = false;
	}
}
