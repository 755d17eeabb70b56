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
		StartStop = 1 << 0,
		NewVersion = 1 << 1,
		Info = 1 << 2,
		Error = 1 << 3
	}

	/// <summary>
	/// Not [Flags]: values such as 17 and 18 share bits, so compare them by equality only.
	/// </summary>
	public enum CytaviaEventType
	{
		None = 0,
		ManagerStarted = 1,
		ManagerStopped = 2,
		ServiceStarted = 4,
		ServiceStopped = 8,
		NewVersionInstalled = 16,
		NewVersionError = 17,
		GetPacketsInfo = 18,
		CardChanged = 33,
		CardProblem = 34,
		CardInserted = 36,
		NewAssetInstalled = 65,
		NewAssetError = 66,

		SentMessageToHzzoWs = 257,
		SentIkMessage = 513,
		ReceivedIkMessage = 514,
		ReceivedIkAnswer = 516,
		ReceivedIkAlarm = 520,
		SentMessageToCezihWs = 1025,
		SentFileToOdoo = 1026,
		ReceivedFileFromOdoo = 1028,
		ReceivedRacIzvFromOdoo = 1041,
		SentRacIzvToOdoo = 1042,
		SignedDocument = 2049,
		//CEZDLIH
		CezdlihMessageSent = 769,
		CezdlihAnswerSentToOdoo = 770,
		//

		// JALDENO
		JaldenoMessageSent = 1281,
		JaldenoAnswerSentToOdoo = 1282,
		//

        PrintedDocument = 3841,
	}
}
