/*
 * Declares a message processor that accepts storage entities through EnqueueMessage, runs a sender
 * that can be paused or stopped, and reports timing statistics per message.
 */
using Pelneto.Core;
using CezihContracts.Entity;
using System;
using System.Collections.Generic;
using CezihContracts.Metadata;

namespace CezihClient.Cezih
{
	public interface IMessageProcessor : IDisposable
	{
		void Run();

		void SenderStop(bool ensureEmptyQueue = true);

		bool SenderPaused { get; set; }

		bool EnqueueMessage(ICezihMessageEntity msg);

		IReadOnlyDictionary<CezihMessage, ITimeOperationStat> GetMessageStats();
		string GetStats();
	}
}
