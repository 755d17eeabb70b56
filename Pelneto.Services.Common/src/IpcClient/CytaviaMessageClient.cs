/*
 * Sends JSON-serialized CytaviaMessage requests to a server address and returns the deserialized
 * CytaviaAnswer, or null when no answer arrives in time or Send catches an exception. Each Send
 * opens its own NetMQ request socket, sends one frame and polls for the reply. SendWithAbout puts
 * five identity entries (version, run id, start time, own address and pid) in front of each
 * message's own entries, and the typed senders only build those entries. StartPingTask runs
 * PingTask periodically: it pings only when no answer arrived in the last second, and it publishes
 * PingFailed on the hub when a ping goes unanswered. The last contact time is shared between Send
 * and the ping thread through Interlocked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Pelneto.CytaviaEvent;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.InternalMessages;
using Pelneto.Ipc;
using Pelneto.Log;
using Pelneto.Util;
using Pelneto.Tpl;

using Easy.MessageHub;

using NetMQ;
using NetMQ.Sockets;

using Newtonsoft.Json;

namespace Pelneto.IpcClient
{
	public class CytaviaMessageClient : IIpcClient
	{
		/// <summary>
		/// Ticks of the last time answer bytes arrived; use LastPing, not the field.
		/// </summary>
		private long _lastPing; // Interlocked
		private readonly string _serverAddress;
		public string MyAddress { get; private set; }
		private readonly string _currentRunId;
		private readonly string _programStartedString;
		private readonly string _programName;
		private readonly string _programVersion;
		private readonly int _programPid;
		private readonly DateTimeOffset _programStarted;
		private readonly Dictionary<string, string> _defaultAbout;
		private readonly CancellationToken _ct;
		private readonly ILogger _logger;
		private readonly TimeSpan _answerWaitMax;
		private readonly int _pingTaskIntervalInMs;
		/// <summary>
		/// 1 while a PingTask run is in progress and 0 otherwise; it is swapped with Interlocked,
		/// so an overlapping run returns at once.
		/// </summary>
		private int _pingTaskRunningDoor;
		private volatile bool _stopRequested;
		private readonly TimeSpan _pingMinTimeFromLastMsg;


		private readonly IMessageHub _myMessageHub;




		/// <summary>
		/// Client MUST PROVIDE this address else exception will be thrown due tcp and ShouldBeWindowsLocalhost
		/// </summary>
		public CytaviaMessageClient(IMessageHub hub, ILogger logger, string currentRunId,
			DateTimeOffset programStarted, string serverAddress, string myAddress, string programName, string programVersion, int programPid,
			CancellationToken ct)
		{
			_myMessageHub = hub;
			_logger = logger;
			_currentRunId = currentRunId;
			_programStarted = programStarted;
			_programStartedString = programStarted.HumanIsoDateTime();
			_serverAddress = serverAddress.PrepareTcpAddress();
			MyAddress = myAddress;
			_programName = programName;
			_programVersion = programVersion;
			_programPid = programPid;
			_ct = ct;
			_pingTaskIntervalInMs = IpcConvention.DefaultPingIntervalInMs;
			_pingMinTimeFromLastMsg = TimeSpan.FromMilliseconds(IpcConvention.DefaultPingMinTimeFromLastMsgMs);
			_answerWaitMax = TimeSpan.FromMilliseconds(IpcConvention.DefaultAnswerWaitMax);

			// MinValue makes the first ping pass the minimum-gap check.
			LastPing = DateTime.MinValue;
			// Built once; every SendWithAbout message starts with these five entries.
			_defaultAbout = new Dictionary<string, string>
			{
				{IpcConvention.ContentVersion, _programVersion},
				{IpcConvention.ContentRunId, _currentRunId},
				{IpcConvention.ContentProgramStarted, _programStartedString},
				{IpcConvention.ContentAddress, MyAddress},
				{IpcConvention.ContentPid, _programPid.ToString(CultureInfo.InvariantCulture)}
			};
		}

		/// <summary>
		/// Kept as ticks in a long so reads and writes are atomic across threads; the value read
		/// back has DateTimeKind.Unspecified.
		/// </summary>
		private DateTime LastPing
		{
			get { return new DateTime(Interlocked.Read(ref _lastPing)); }
			set { Interlocked.Exchange(ref _lastPing, value.Ticks); }
		}
		private void LogAction(bool notPingMessage, string m)
		{
			if (notPingMessage)
			{
				_logger.LogDebug2(m);
			}
			else
			{
				_logger.LogPing(m);
			}
		}
		public CytaviaAnswer Send(CytaviaMessage message)
		{
			message.CheckNotNull(nameof(message));
			var notPingMessage = message.MsgType != IpcConvention.ClientMessagePing;
			const string methodName = "CytaviaMessageClient.Send";
			try
			{
				DefaultConfigSimple.SetDefaultCurrentThreadName(methodName);
				// A new request socket per call, disposed at the end, so a call that timed out
				// cannot leave a socket stuck between send and receive for the next call.
				using (var client = new RequestSocket())
				{
					client.Connect(_serverAddress);

					var json = $"{JsonConvert.SerializeObject(message)}";
					var jsonBytes = new NetMQFrame(Encoding.UTF8.GetBytes(json)).Buffer;
					client.SendFrame(jsonBytes, jsonBytes.Length);
					LogAction(notPingMessage, $"sent message {message.MsgType} ({message.Name}) to: {_serverAddress}");

					var sendTs = DateTime.UtcNow;
					// MaxValue means nothing has been received yet; the loop below tests against
					// it.
					var recvTs = DateTime.MaxValue;
					using (var ms = new MemoryStream())
					{
						// The loop polls without blocking every 5 ms until a frame arrives or
						// _answerWaitMax (2 s) has passed since sending. firstCycle stays false,
						// so the check after a stored frame ends the loop, and the answer is built
						// from that first frame alone.
						var firstCycle = false;
						var breakFirstCycleMaxTime = sendTs + _answerWaitMax;
						while (true)
						{
							byte[] bytes = null;
							try
							{
								if (!client.TryReceiveFrameBytes(out bytes))
								{ // whole story is about on first read that waits
									if (recvTs < DateTime.MaxValue)
									{
										break;
									}
									if (DateTime.UtcNow > breakFirstCycleMaxTime)
									{
										break;
									}

									Thread.Sleep(5);
									continue;
								}
							}
							catch (Exception e)
							{
								// A receive exception is logged and the timing checks below still
								// run, so the loop ends by the deadline at the latest.
								_logger.LogException("client.Receive", e);
							}

							if (bytes != null)
							{
								// Any answer counts as contact and pushes back the next ping.
								LastPing = recvTs = DateTime.UtcNow;
								ms.Write(bytes, 0, bytes.Length);
							}
							if (!firstCycle)
							{
								if (recvTs < DateTime.MaxValue)
								{
									break;
								}
								if (DateTime.UtcNow > breakFirstCycleMaxTime)
								{
									break;
								}

								Thread.Sleep(5);
							}
						}
						if (recvTs < DateTime.MaxValue)
						{
							// A message sent at 12:00:00.000 and answered at 12:00:00.012 logs
							// answerRTTinMs=12.
							var rtt = recvTs - sendTs;
							LogAction(notPingMessage, $"received ack on {message.MsgType} from {_serverAddress} answerRTTinMs={rtt.TotalMilliseconds}");
							return UnpackAnswer(Encoding.UTF8.GetString(ms.ToArray()));
						}
						// On timeout PingTask reads the null as an unanswered ping.
						return null;
					}
				}
			}
			catch (Exception e)
			{
				// Connect, serialize and deserialize failures all end here as a logged null.
				_logger.LogException(methodName, e);
			}
			return null;
		}

		private static CytaviaAnswer UnpackAnswer(string answerString)
		{
			return JsonConvert.DeserializeObject<CytaviaAnswer>(answerString);
		}

		/// <summary>
		/// With null info, the default dictionary is sent as is. Otherwise the defaults and the
		/// info are copied into a new dictionary. A key in info that repeats an identity key
		/// (Version, Id, Started, Address or Pid) makes Add throw ArgumentException here, outside
		/// the catch in Send, so it reaches the caller.
		/// </summary>
		public CytaviaAnswer SendWithAbout(string msgType, Dictionary<string, string> info = null)
		{
			if (info == null)
			{
				return Send(new CytaviaMessage(msgType, _defaultAbout, _programName));
			}
			var newInfo = new Dictionary<string, string>(_defaultAbout.Count + info.Count);
			foreach (var kvp in _defaultAbout)
			{
				newInfo.Add(kvp.Key, kvp.Value);
			}
			foreach (var kvp in info)
			{
				newInfo.Add(kvp.Key, kvp.Value);
			}
			return Send(new CytaviaMessage(msgType, newInfo, _programName));
		}

		public CytaviaAnswer SendReady()
		{
			return SendWithAbout(IpcConvention.ClientMessageReady);
		}

		public CytaviaAnswer SendStart()
		{
			return SendWithAbout(IpcConvention.ClientMessageStart);
		}

		public CytaviaAnswer SendStop(CytaviaExitStatus reason, string note = "")
		{
			// DateTime.UtcNow converts to a DateTimeOffset here; two and a half hours of uptime
			// sends "00.02:30:00.000000".
			var servicelast = DateTime.UtcNow - _programStarted;
			var info = new Dictionary<string, string>
			{
				{IpcConvention.ContentExitReason, reason.ToString()},
				{IpcConvention.ContentServiceLast, servicelast.ToString(IpcConvention.TimeSpanFormat, CultureInfo.InvariantCulture)},
				{IpcConvention.CytaviaEventNote, note}
			};
			return SendWithAbout(IpcConvention.ClientMessageStop, info);
		}
		public CytaviaAnswer SendProblem(string msg)
		{
			var info = new Dictionary<string, string> { { IpcConvention.ContentMessage, msg } };
			return SendWithAbout(IpcConvention.ClientMessageProblem, info);
		}
		public CytaviaAnswer SendCardOk()
		{
			var info = new Dictionary<string, string> { { IpcConvention.ContentMessage, DateTimeHelper.HumanIsoDateTimeUtcNow(false) } };
			return SendWithAbout(IpcConvention.ClientMessageCardOk, info);
		}
		public CytaviaAnswer SendCytaviaEvent(CytaviaEventCategory category,
			CytaviaEventType cytaviaEventType,
			DateTime tsUtc,
			TimeSpan last,
			CytaviaExitStatus exitStatus = CytaviaExitStatus.Ok,
			string request = "",
			string result = "",
			string note = "",
			string serverId = "")
		{
			// The keys match what CytaviaEventMessage reads back; note and server id are added
			// only when not blank, and the reader turns a missing key into an empty string.
			var info = new Dictionary<string, string>
			{
				{IpcConvention.CytaviaEventCategory, category.ToString()},
				{IpcConvention.CytaviaEventType, cytaviaEventType.ToString()},
				{IpcConvention.CytaviaEventTs, tsUtc.HumanIsoDateTime()},
				{IpcConvention.CytaviaEventLast, last.ToString(IpcConvention.TimeSpanFormat,CultureInfo.InvariantCulture)},
				{IpcConvention.CytaviaEventExitStatus, exitStatus.ToString()},
				{IpcConvention.CytaviaEventRequest, request},
				{IpcConvention.CytaviaEventResult, result}
			};
			if (!string.IsNullOrWhiteSpace(note))
			{
				info.Add(IpcConvention.CytaviaEventNote, note);
			}
			if (!string.IsNullOrWhiteSpace(serverId))
			{
				info.Add(IpcConvention.CytaviaEventServerId, serverId);
			}
			return SendWithAbout(IpcConvention.ClientMessageCytaviaEvent, info);
		}

		/// <summary>
		/// Lines travel as entries keyed "0", "1", and so on, with their count under MessageLength.
		/// For {"a","b"} that is "0":"a", "1":"b" and MessageLength "2", plus AskUser "True" or
		/// "False" and TimeLimit, which is -1 by default.
		/// </summary>
		public string MessageForUser(string[] msg, bool getAnswer = false, int infoTimeLimitInSeconds = -1)
		{
			Preconditions.CheckNotNull(msg, nameof(msg));
			var len = msg.Length;
			var info = new Dictionary<string, string>
			{
				{IpcConvention.ContentAskUser, getAnswer.ToString(CultureInfo.InvariantCulture)},
				{IpcConvention.ContentTimeLimitInSeconds, infoTimeLimitInSeconds.ToString(CultureInfo.InvariantCulture)},
				{IpcConvention.ContentMessageLength, len.ToString(CultureInfo.InvariantCulture)}
			};
			for (int i = 0; i < len; i++)
			{
				info.Add(i.ToString(CultureInfo.InvariantCulture), msg[i]);
			}
			// The manager acks at once and sets no Answer; a missing answer gives null.
			string userAnswer = null;
			SendWithAbout(IpcConvention.ClientMessageInfoForUser, info).Content?.TryGetValue(IpcConvention.UserAnswer, out userAnswer);
			return userAnswer;
		}
		public void StopPingTaskRequest()
		{
			_stopRequested = true;
		}
		/// <summary>
		/// Runs PingTask every 5 s with the client's cancellation token on a long-running task;
		/// each call starts another schedule, and the door in PingTask keeps the runs from
		/// overlapping.
		/// </summary>
		public void StartPingTask()
		{
			PeriodicTaskFactory.Start(() =>
			{
				DefaultConfigSimple.SetDefaultCurrentThreadName($"IpcClient.PingTask");
				PingTask();
			}, _pingTaskIntervalInMs, cancelToken: _ct, taskCreationOptions: TaskCreationOptions.LongRunning);
		}

		private void PingTask()
		{
			// After StopPingTaskRequest, every run returns here before taking the door.
			if (_stopRequested)
			{
				return;
			}
			if (1 == Interlocked.Exchange(ref _pingTaskRunningDoor, 1)) return;
			var mn = nameof(CytaviaMessageClient) + "." + nameof(PingTask);
			try
			{
				if (_ct.IsCancellationRequested) return;

				// An answer 400 ms ago is under the 1 s gap, so no ping is sent; a busy link sends
				// none.
				if (DateTime.UtcNow - LastPing < _pingMinTimeFromLastMsg) return;
				if (SendWithAbout(IpcConvention.ClientMessagePing) != null)
				{
					LastPing = DateTime.UtcNow;
				}
				else
				{
					// NEMOJ TRGAT
					// ovo je u niti threads.PingTask, ovdje ogovori neće sigurno doći pa nema smisla ni gubiti energiju na AndThenWaitForServiceResponse
					_myMessageHub.Publish(new PingFailed(DateTime.UtcNow, LastPing));
				}
			}
			catch (Exception e)
			{
				e.SaveException(_logger, mn);
			}
			finally
			{
				// Reopening the door here lets the next scheduled run proceed even after a return
				// or an exception.
				Interlocked.Exchange(ref _pingTaskRunningDoor, 0);
			}
		}
	}
}
