/*
 * Disposable sender that queues signed files to go out and takes the acknowledgements for signed
 * headers and content.
 */
using SolteVex.Signature;
using System;

namespace SolteVex.Infrastructure.RabbitMq
{
	public interface IRmqResponseSender : IDisposable
	{
		void Run();
		bool EnqueueSendFileRequest(SignTaskData request);
		void SignedHeaderAckAction(SignedHeaderAck rabbitMessage);
		void SignedContentAckAction(SignedContentAck rabbitMessage);
	}
}
