/*
 * Declares the event category, a set of single-bit flags, and the event type, a list of plain
 * numbers. CytaviaMessageClient and CytaviaEventMessage send both as names through ToString, so
 * renaming a member changes the text sent.
 */
using System;

namespace Pelneto.CytaviaEvent
{
	/// <summary>
	/// Flags can be combined, e.g. StartStop | Error = 9.
	/// </summary>
	[Flags]
	public enum CytaviaEventCategory
	{
		None = 0,
		/// <summary>
		/// A combined value prints all its set names, e.g. StartStop | Error gives "StartStop,
		/// Error".
		/// </summary>
		StartStop = 1 << 0,
		NewVersion = 1 << 1,
		Info = 1 << 2,
		Error = 1 << 3,
		Asset = 1 << 4,
		File = 1 << 5,
		Operation = 1 << 6,
		PROCESIRANJE = 1 << 7,
		PacketUpdate = 1 << 8,
		/// <summary>
		/// A new category takes the next free bit, 1 &lt;&lt; 10.
		/// </summary>
		RacunId = 1 << 9
	}

	/// <summary>
	/// Not [Flags]: values such as 17 and 18 share bits, so compare them by equality only.
	/// </summary>
	public enum CytaviaEventType
	{
		/// <summary>
		/// An undeclared number prints as digits, e.g. (CytaviaEventType)22 gives "22".
		/// </summary>
		None = 0,
		ManagerStarted = 1,
		ManagerStopped = 2,
		ServiceStarted = 4,
		ServiceStopped = 8,
		NewVersionInstalled = 16,
		NewVersionError = 17,
		GetPacketsInfo = 18,
		UpdateExecuted = 19,
		UpdateFailed = 20,
		ReturnRemotePacketsConfig = 21,
		CardChanged = 33,
		CardProblem = 34,
		CardInserted = 36,
		NewAssetInstalled = 65,
		NewAssetError = 66,
		AssetDownloadSuccess = 67,
		AssetDownloadError = 68,

		SentMessageToHzzoWs = 257,
		SentIkMessage = 513,
		ReceivedIkMessage = 514,
		ReceivedIkAnswer = 516,
		ReceivedIkAlarm = 520,
		SentMessageToCezihWs = 1025,
		SentFileToOdoo = 1026,
		ReceivedFileFromOdoo = 1028,
		CezihWsRequest = 1029,
		CezihWsReceiveFromOe = 1030,
		CezihWsSendToOe = 1031,
		ReceivedRacIzvFromOdoo = 1041,
		SentRacIzvToOdoo = 1042,
		SignedDocument = 2049,
		ReceivedFileToOdoo = 2050,
		//CEZDLIH
		CezdlihMessageSent = 769,
		CezdlihAnswerSentToOdoo = 770,
		STATISTIKA_CEKANJE = 771,
		//

		// JALDENO
		JaldenoMessageSent = 1281,
		JaldenoAnswerSentToOdoo = 1282,
		//

        PrintedDocument = 3841,
        PrintWaitElapsed = 3842,
	}
}
