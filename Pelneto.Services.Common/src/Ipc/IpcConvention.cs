/*
 * Gathers the strings and numbers both ends of the NetMQ IPC link must agree on: message types,
 * content dictionary keys, event field keys, the time span text format and timing defaults.
 */
namespace Pelneto.Ipc
{

	public static class IpcConvention
	{
		/// <summary>
		/// One day, 2 h, 3 min and 4.5 s formats as "01.02:03:04.500000".
		/// </summary>
		public const string TimeSpanFormat = @"dd\.hh\:mm\:ss\.ffffff";
		public const string ProtocolDelimiter = "://";
		public const string ProtocolTcpPrefix = "tcp" + ProtocolDelimiter;

		public const string GetStatus = "get_status";
		public const string CmdDown = "cmd_down";

		public const string AcknowledgeString = "ack";

		/// <summary>
		/// Evaluates to "stop.ack".
		/// </summary>
		public const string ClientAnswerOnStop = "stop." + AcknowledgeString;

		public const string ClientAnswerOnGetStats = "stats";
		public const string ServerMessageGetStats = ClientAnswerOnGetStats;
		public const string ServerMessageQuit = "quit";
		public const string ServerMessageVpnDown = "vpn_down";
		public const string ServerMessageVpnUp = "vpn_up";
		public const string ServerMessageShutDown = "shutdown";

		public const string ServerMessageGetLastEvent = "event";
		public const string ClientMessageGetLastEvent = ServerMessageGetLastEvent;
		public const string ClientMessageLastEventKey = ServerMessageGetLastEvent;

		public const string ClientMessageStart = "start";
		public const string ClientMessageProblem = "problem";
		public const string ClientMessageReady = "ready";
		public const string ClientMessageInfoForUser = "info";
		public const string ClientMessageStop = "stop";
		public const string ClientMessageCardOk = "card";

		public const string ClientMessagePing = "ping";
		/// <summary>
		/// Same value as ServerMessageGetLastEvent, so CytaviaServiceMessageServer answers a
		/// message of this type as a last-event request rather than publishing it.
		/// </summary>
		public const string ClientMessageCytaviaEvent = "event";

		public const string ContentVersion = "Version";
		/// <summary>
		/// Also read as the run id of an event by CytaviaEventMessage.
		/// </summary>
		public const string ContentRunId = "Id";
		public const string ContentProgramStarted = "Started";
		public const string ContentAddress = "Address";
		public const string ContentPid = "Pid";
		public const string ContentExitReason = "Reason";
		public const string ContentAskUser = "AskUser";
		public const string ContentTimeLimitInSeconds = "TimeLimit";
		public const string ContentMessageLength = "MessageLength";
		public const string ContentMessage = "Message";
		public const string ContentServiceLast = "Last";
		public const string UserAnswer = "Answer";

		/// <summary>
		/// The event keys all differ from the five identity keys, which keeps the merge in
		/// SendWithAbout free of duplicate-key errors.
		/// </summary>
		public const string CytaviaEventCategory = "Acategory";
		public const string CytaviaEventType = "Atype";
		public const string CytaviaEventExitStatus = "Aexit";
		public const string CytaviaEventRequest = "Arequest";
		public const string CytaviaEventResult = "Aresult";
		public const string CytaviaEventNote = "Anote";
		public const string CytaviaEventServerId = "Aid";
		public const string CytaviaEventTs = "Ats";
		public const string CytaviaEventLast = "Alast";
		/// <summary>
		/// Port range the server tries when binding, passed to NetHelper.DeterminePort.
		/// </summary>
		public const string DefaultMqPortRanges = "40000-50000";

		/// <summary>
		/// The ping task runs every 5000 ms and skips the ping when an answer came in less than
		/// 1000 ms ago.
		/// </summary>
		public const int DefaultPingIntervalInMs = 5 * 1000; //5s
		public const int DefaultPingMinTimeFromLastMsgMs = 1000; // 1s
		public const int MaxWaitToQuitInMs = 3000; // 3s
		public const int ManagerMaxWaitClientsToQuitInMs = 10 * 1000; //10s ... 
		public const int ManagerMaxRetryClientsToQuit = 3;
		/// <summary>
		/// Server receive timeout; when idle, the loop re-checks its cancellation token about this
		/// often.
		/// </summary>
		public const int DefaultCheckStopSignalMs = 100; // 0.1s
		/// <summary>
		/// Longest time Send waits for the first answer frame.
		/// </summary>
		public const int DefaultAnswerWaitMax = 2000; // 2s...
	}
}
