/*
 * Sits between incoming requests and the HZZO web-service wrapper chosen by mode. The constructor
 * picks one wrapper and builds a dictionary of timing statistics, keyed by the operation names
 * that mode supports. Consume answers the control operations itself: "stats" returns those
 * statistics as JSON, and "quit" sets the shared session-end handle. Every other operation goes to
 * the wrapper, which is timed; Consume then publishes a SentMessageToHzzoWs record and, for a
 * negative error code, a ServiceProblem on the message hub. Exceptions become a -98 response
 * instead of propagating.
 */
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.HzzoWs;
using Pelneto.Log;
using CytaviaHzzoWsClient.Infrastructure;
using Easy.MessageHub;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace CytaviaHzzoWsService.RabbitMq
{
	public class HzzoWsProxy : IHzzoWsProxy
	{
		/// <summary>
		/// Exact, case-sensitive matches are handled locally and never reach the wrapper.
		/// </summary>
		private const string OpQuit = "quit";
		private const string OpGetStats = "stats";
		private readonly ILogger _logger;

		private readonly IHzzoServiceWrapper _actualService;

		private readonly IMessageHub _messageHub;

		/// <summary>
		/// Call timings for each operation. Only the operations listed for the mode are counted,
		/// and the whole dictionary is serialized for stats.
		/// </summary>
		private readonly Dictionary<string, ITimeOperationStat> _messageStats;

		/// <summary>
		/// Owned by the caller and Set on a quit request, so whoever waits on it can end the
		/// session.
		/// </summary>
		private readonly EventWaitHandle _sessionEndSignal;

		private void SendServiceProblem(string message)
		{
			_messageHub.Publish(new ServiceProblem(message));
		}

		public HzzoWsProxy(IMessageHub messageHub, ILogger log, string hzzoWsMode, EventWaitHandle sessionEndSignal)
		{
			_messageHub = messageHub;
			_logger = log;
			_sessionEndSignal = sessionEndSignal;
			// The mode is matched case-insensitively here, and a value outside these four assigns
			// neither field.
			switch (hzzoWsMode.ToUpperInvariant())
			{
				case "SKZZ":
					// Each mode tracks the OsigInfo lookups and the four Others operations; DR and
					// BIS add further lookups.
					_messageStats = new Dictionary<string, ITimeOperationStat>
					{
						{
							"getOsigInfoByMbo",
							new TimeOperationStat("getOsigInfoByMbo")
						},
						{
							"getOsigInfoByFlidId",
							new TimeOperationStat("getOsigInfoByFlidId")
						},
						{
							"DohvatiOthers",
							new TimeOperationStat("DohvatiOthers")
						},
						{
							"AutorizacijaOthers",
							new TimeOperationStat("AutorizacijaOthers")
						},
						{
							"StornoOthers",
							new TimeOperationStat("StornoOthers")
						},
						{
							"DohvatiOthersNaDan",
							new TimeOperationStat("DohvatiOthersNaDan")
						}
					};
					_actualService = new ServiceForSKZZ();
					break;
				case "DR":
					_messageStats = new Dictionary<string, ITimeOperationStat>
					{
						{
							"getOsigInfoByMbo",
							new TimeOperationStat("getOsigInfoByMbo")
						},
						{
							"getOsigInfoByFlidId",
							new TimeOperationStat("getOsigInfoByFlidId")
						},
						{
							"getOsigInfoByNameSurnameBirthday",
							new TimeOperationStat("getOsigInfoByNameSurnameBirthday")
						},
						{
							"checkOrthopedicAid",
							new TimeOperationStat("checkOrthopedicAid")
						},
						{
							"getInfoGlavarina",
							new TimeOperationStat("getInfoGlavarina")
						},
						{
							"DohvatiOthers",
							new TimeOperationStat("DohvatiOthers")
						},
						{
							"AutorizacijaOthers",
							new TimeOperationStat("AutorizacijaOthers")
						},
						{
							"StornoOthers",
							new TimeOperationStat("StornoOthers")
						},
						{
							"DohvatiOthersNaDan",
							new TimeOperationStat("DohvatiOthersNaDan")
						}
					};
					_actualService = new ServiceForDoctor();
					break;
				case "BIS":
					_messageStats = new Dictionary<string, ITimeOperationStat>
					{
						{
							"getOsigInfoByMbo",
							new TimeOperationStat("getOsigInfoByMbo")
						},
						{
							"getOsigInfoByFlidId",
							new TimeOperationStat("getOsigInfoByFlidId")
						},
						{
							"getOsigInfoByNameSurnameBirthday",
							new TimeOperationStat("getOsigInfoByNameSurnameBirthday")
						},
						{
							"DohvatiOthers",
							new TimeOperationStat("DohvatiOthers")
						},
						{
							"AutorizacijaOthers",
							new TimeOperationStat("AutorizacijaOthers")
						},
						{
							"StornoOthers",
							new TimeOperationStat("StornoOthers")
						},
						{
							"DohvatiOthersNaDan",
							new TimeOperationStat("DohvatiOthersNaDan")
						}
					};
					_actualService = new ServiceForBIS();
					break;
				case "PHARMACY":
					_messageStats = new Dictionary<string, ITimeOperationStat>
					{
						{
							"getOsigInfoByMbo",
							new TimeOperationStat("getOsigInfoByMbo")
						},
						{
							"getOsigInfoByFlidId",
							new TimeOperationStat("getOsigInfoByFlidId")
						},
						{
							"DohvatiOthers",
							new TimeOperationStat("DohvatiOthers")
						},
						{
							"AutorizacijaOthers",
							new TimeOperationStat("AutorizacijaOthers")
						},
						{
							"StornoOthers",
							new TimeOperationStat("StornoOthers")
						},
						{
							"DohvatiOthersNaDan",
							new TimeOperationStat("DohvatiOthersNaDan")
						}
					};
					_actualService = new ServiceForPharmacy();
					break;
			}
		}

		public HzzoWsResponse Consume(HzzoWsRequest request)
		{
			// A null request is rejected before any response is built.
			Preconditions.CheckNotNull(request, "request");
			HzzoWsResponse hzzoWsResponse = new HzzoWsResponse();
			string op = request.Op;
			// A blank or missing operation gets error code -89 without touching the wrapper.
			if (string.IsNullOrWhiteSpace(op))
			{
				_logger.LogError("Operation Unknown: " + op);
				hzzoWsResponse.ErrorCode = "-89";
				hzzoWsResponse.ErrorMessage = "Nedozvoljena operacija !";
				return hzzoWsResponse;
			}

			if (op == OpGetStats)
			{
				hzzoWsResponse.ErrorCode = string.Empty;
				hzzoWsResponse.ErrorMessage = string.Empty;
				hzzoWsResponse.MessageType = OpGetStats;
				// The statistics are serialized at request time, so the JSON reflects every call
				// counted so far.
				hzzoWsResponse.Result = JsonConvert.SerializeObject(_messageStats);

				return hzzoWsResponse;
			}

			if (op == OpQuit)
			{
				hzzoWsResponse.ErrorCode = string.Empty;
				hzzoWsResponse.ErrorMessage = string.Empty;
				hzzoWsResponse.MessageType = OpQuit;
				// Signals the end of the session but still returns a response to the requester.
				_sessionEndSignal.Set();
				return hzzoWsResponse;
			}

			try
			{
				// Timing covers only the wrapper call, not the publishing or the stats update
				// after it.
				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Restart();
				IHzzoWsResult answer = _actualService.GetAnswer(op, request.Params);
				stopwatch.Stop();
				// The hub record joins code and message, so "-1" and "timeout" give "-1: timeout",
				// while the response keeps the two apart.
				string errorCode = answer.ErrorCode;
				if (!string.IsNullOrWhiteSpace(answer.ErrorMessage))
				{
					errorCode = errorCode + ": " + answer.ErrorMessage;
				}

				_messageHub.Publish(new SentMessageToHzzoWs
				{
					Op = request.Op,
					Params = string.Join(",", request.Params),
					Last = stopwatch.Elapsed.Duration(),
					ErrorCode = errorCode,
					Result = answer.Result
				});
				// Operations outside the mode's list are still forwarded but are not counted in
				// the stats.
				if (_messageStats.TryGetValue(op, out var value))
				{
					value.AddCall(stopwatch.Elapsed);
				}

				// A non-numeric code is logged and TryParse leaves result at 0, so "ABC" publishes
				// no problem while "-3" publishes one with the error message. A null ErrorCode
				// throws here and ends in the -98 path.
				if (answer.ErrorCode.Length > 0)
				{
					if (!int.TryParse(answer.ErrorCode, out var result))
					{
						_logger.LogError("result.ErrorCode treba biti cijeli broj " + answer.ErrorCode);
					}

					if (result < 0)
					{
						SendServiceProblem(answer.ErrorMessage);
					}
				}

				// The wrapper's result fields are copied through unchanged.
				hzzoWsResponse.ErrorCode = answer.ErrorCode;
				hzzoWsResponse.ErrorMessage = answer.ErrorMessage;
				hzzoWsResponse.MessageElements = answer.MessageElements;
				hzzoWsResponse.MessageType = answer.MessageType;
				hzzoWsResponse.Result = answer.Result;
			}
			catch (Exception ex)
			{
				// Any exception from the wrapper, the publishing or the stats update is logged and
				// becomes code -98, with the exception text appended.
				_logger.LogException("", ex);
				hzzoWsResponse.ErrorCode = "-98";
				hzzoWsResponse.ErrorMessage = "Problem " + ex.Message;
				return hzzoWsResponse;
			}

			return hzzoWsResponse;
		}

		/// <summary>
		/// Returns the same JSON as the stats operation, for callers outside the request path.
		/// </summary>
		public string GetStats()
		{
			return JsonConvert.SerializeObject(_messageStats);
		}
	}
}
