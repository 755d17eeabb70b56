/*
 * Serves request-reply IPC on a loopback NetMQ response socket, binding in the constructor to the
 * first free candidate port and throwing ProgramException when none binds. Start runs the receive
 * loop on its own thread, which sends one reply for each non-blank message it handles. A
 * last-event request gets the identity entries plus the time of the last LogEventMessage; any
 * other message gets an ack and is then published on the hub. The loop stops when the caller's
 * token or the internal one from StopIpcServer is cancelled, and Dispose waits for it before
 * disposing the socket.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;

using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.InternalMessages;
using Pelneto.Ipc;
using Pelneto.Log;
using Pelneto.Net;
using Pelneto.Util;

using Easy.MessageHub;

using NetMQ;
using NetMQ.Sockets;

using Newtonsoft.Json;

namespace Pelneto.IpcClient
{
	public class CytaviaServiceMessageServer : IIpcServer, IDisposable
	{
		private bool _disposed;
		private readonly ILogger _logger;
		private readonly int _preferedPort;
		private readonly TimeSpan _checkStopSignal;
		private readonly string _currentRunId;
		private readonly string _programStarted;
		private readonly string _programVersion;
		private readonly int _programPid;
		private NetMQSocket _serverSocket;
		private Thread _ipcServerThread;

		/// <summary>
		/// Set by the loop as it exits; StopIpcServer waits on it briefly.
		/// </summary>
		private readonly ManualResetEvent _runStopped;



		/// <summary>
		/// Linked token, cancelled by the caller's token or by StopIpcServer.
		/// </summary>
		private CancellationToken _ct;
		private readonly CancellationTokenSource _internalTokenSource;

		public string MyAddress { get; private set; }
		public int MyPort { get; private set; }


		private readonly IMessageHub _myMessageHub;
		private readonly List<Guid> _mySubscriptions;
		/// <summary>
		/// UTC time of the last LogEventMessage seen on the hub, MinValue until one arrives; it is
		/// sent in last-event answers.
		/// </summary>
		private DateTime _lastEventTs;



		/// <summary>
		/// When all ports are busy, exeption will be trown
		/// </summary>
		public CytaviaServiceMessageServer(IMessageHub hub, ILogger logger, string currentRunId,
			DateTimeOffset programStarted, string programVersion, int programPid,
			CancellationToken ct, int preferedPort = -1)
		{
			hub.CheckNotNull(nameof(hub));
			_myMessageHub = hub;
			_logger = logger;
			_currentRunId = currentRunId;
			_programStarted = programStarted.IsoDateTime();
			_programVersion = programVersion;
			_programPid = programPid;
			_preferedPort = preferedPort;
			_checkStopSignal = TimeSpan.FromMilliseconds(IpcConvention.DefaultCheckStopSignalMs);

			_runStopped = new ManualResetEvent(false);
			_internalTokenSource = new CancellationTokenSource();
			_ct = CancellationTokenSource.CreateLinkedTokenSource(ct, _internalTokenSource.Token).Token;

			_lastEventTs = DateTime.MinValue;
			// The subscription ids are kept so Dispose can unsubscribe them.
			_mySubscriptions = new List<Guid> { _myMessageHub.Subscribe<LogEventMessage>(Someone_LogEventMessage) };
			// Binding happens here, so MyAddress and MyPort are set once construction returns.
			Init();
		}
		private void Someone_LogEventMessage(LogEventMessage message)
		{
			_lastEventTs = DateTime.UtcNow;
		}
		private void Init()
		{
			_serverSocket = new ResponseSocket();
			// https://www.iana.org/assignments/service-names-port-numbers/service-names-port-numbers.xhtml
			// Unassigned 40000-49151
			// tcp port 40000 FileWave Server Admin (TCP)
			// tcp port 49153 no service
			// tcp port 49443 Mac OS X Server client CalDAV service
			// tcp port 49444 Bugbear.B-trojan
			// tcp port 50000 SAP Minimum port number used for listeners(dispatchers) beside Host Agent
			const string ports = IpcConvention.DefaultMqPortRanges;
			var candidatePorts = NetHelper.DeterminePort(_preferedPort, ports);
			var loopbackAddress = "127.0.0.1";
			// The candidates from DeterminePort, given the preferred port and the 40000-50000
			// range, are tried in order; the first Bind that succeeds sets MyAddress and MyPort
			// and ends the search.
			foreach (var p in candidatePorts)
			{// port
				var port = p.ToString(CultureInfo.InvariantCulture);
				var netmqAdress = port.GetNetMqAdress(loopbackAddress);
				try
				{
					_serverSocket.Bind(netmqAdress);
					MyAddress = netmqAdress;
					MyPort = p;
					_logger.LogInfo($"IpcServer working on: {MyAddress}");
					return;
				}
				catch (Exception)
				{
					// A failed bind is only logged at debug level, and the next candidate is
					// tried.
					_logger.LogDebug($"IpcServer: cannot bind to address: {netmqAdress}");
				}
			}
			// default port throw exception
			throw new ProgramException("IpcServer: cannot find port to bind");
		}
		/// <summary>
		/// Call once after construction; the thread is a foreground thread, so it keeps the process
		/// alive until the loop ends.
		/// </summary>
		public void Start()
		{
			_ipcServerThread = new Thread(IpcServer);
			_ipcServerThread.Start();
		}
		public void StopIpcServer()
		{
			// stopping by cancelation signal (the point)
			_internalTokenSource.Cancel();
			const string methodName = nameof(CytaviaServiceMessageServer) + "." + nameof(StopIpcServer);
			_logger.LogDebug($"{methodName} requested");
			try
			{
				// Waits at most 150 ms, longer than the 100 ms receive timeout, and ignores
				// whether the loop actually stopped.
				_runStopped.WaitOne(150);
			}
			catch (Exception)
			{
				// nothing
			}
		}

		/// <summary>
		/// A response socket must alternate receive and send, so call this only from the server
		/// thread right after a receive; a send failure is only logged.
		/// </summary>
		public void SendAnswer(string type, Dictionary<string, string> content = null)
		{
			var answer = new CytaviaAnswer(type, content);
			try
			{
				var json = $"{JsonConvert.SerializeObject(answer)}";
				var jsonBytes = Encoding.UTF8.GetBytes(json);
				// Sends one frame with nothing more to follow, matching the single frame the
				// client reads.
				_serverSocket.SendFrame(jsonBytes, false);
			}
			catch (Exception e)
			{
				_logger.LogException($"ServerSocket.Send", e);
			}
		}
		private void IpcServer()
		{
			var mn = nameof(IpcServer);
			DefaultConfigSimple.SetDefaultCurrentThreadName(mn);
			// Server processes multiple messages and shuts down when asked
			while (!_ct.IsCancellationRequested)
			{
				string messageReceived = string.Empty;
				try
				{
					// Waits up to 100 ms; on timeout there is no text, and the loop comes round to
					// re-check the token.
					_serverSocket.TryReceiveFrameString(_checkStopSignal, out messageReceived);
				}
				catch (ObjectDisposedException)
				{
					// A disposed socket ends the loop, which still reaches _runStopped.Set below.
					break;
				}
				catch (Exception e)
				{
					_logger.LogException($"ServerSocket.ReceiveString", e);
				}

				// Checked after the receive as well, so a message that arrives as cancellation is
				// requested is dropped without a reply.
				if (_ct.IsCancellationRequested)
				{
					break;
				}

				if (!string.IsNullOrWhiteSpace(messageReceived))
				{
					// Incoming message is here
					CytaviaMessage message = null;
					try
					{
						message = JsonConvert.DeserializeObject<CytaviaMessage>(messageReceived);
					}
					catch (Exception e)
					{
						_logger.LogException($"{mn} message='{messageReceived}'", e);
						// Even unreadable JSON or a null message gets an ack, which keeps the
						// requester's socket in step.
						SendAnswer(IpcConvention.AcknowledgeString);
						continue;
					}
					if (message == null)
					{
						SendAnswer(IpcConvention.AcknowledgeString);
						continue;
					}
					// Last-event requests are answered with status and are not published.
					if (message.MsgType == IpcConvention.ServerMessageGetLastEvent)
					{
						var content = new Dictionary<string, string>
						{
							{IpcConvention.ContentVersion, _programVersion},
							{IpcConvention.ContentRunId, _currentRunId},
							{IpcConvention.ContentProgramStarted, _programStarted},
							{IpcConvention.ContentAddress, MyAddress},
							{IpcConvention.ContentPid, _programPid.ToString(CultureInfo.InvariantCulture)},
							{IpcConvention.ClientMessageLastEventKey, _lastEventTs.IsoDateTime()}
						};
						SendAnswer(IpcConvention.ClientMessageLastEventKey, content);
						continue;
					}
					// standard answer
					SendAnswer(IpcConvention.AcknowledgeString);
					_logger.LogDebug2($"{mn} received: {messageReceived}");
					// but it will be consumed in dispatcher thread
					// Ipc message consumer may be implemented as imessageoperation, but without need for main program to be aware of ipcservice
					_myMessageHub.Publish(message);
				}
			}
			// closing thread
			_runStopped.Set();
			_logger.LogDebug2($"{mn} stopped");
		}
		#region IDispose

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_disposed) return;

			// Stops the loop first, unless StopIpcServer already did.
			if (!_internalTokenSource.IsCancellationRequested)
			{
				StopIpcServer();
			}
			if (disposing)
			{
				foreach (var x in _mySubscriptions)
				{
					_myMessageHub.Unsubscribe(x);
				}
				// The receive loop ends within one receive timeout; the event and the socket are
				// disposed only after it, never under a receive in progress.
				_ipcServerThread?.Join();
				_runStopped.GuardedDispose();
				_serverSocket.GuardedDispose();
				_serverSocket = null;
				_internalTokenSource.GuardedDispose();
				_disposed = true;
			}
		}
		#endregion
	}
}
