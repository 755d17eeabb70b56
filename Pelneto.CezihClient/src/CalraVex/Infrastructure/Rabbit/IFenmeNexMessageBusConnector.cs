/*
 * Declares the message-bus connection. Its send methods report answers, message ids and client
 * status as bool results, and incoming MessageForCezih items go to a registered callback between
 * StartConsuming and StopConsuming.
 */
using System;
using Pelneto.CezihClient;
using CezihContracts;
using CezihContracts.Entity;
using CezihContracts.EntIk;

namespace CalraVex.Infrastructure.Rabbit
{
	public interface IFenmeNexMessageBusConnector : IDisposable
	{
		bool SendCezihAnswer(IAnswerTransferData data, string clientStor);
		bool SendCezihAnswer(IAnswerTransferData data, string serverMsgId, string clientStor);
		bool SendCezihMsgId(ICezihMessageEntity message, string ikMsgId);
		bool SendCezihMsgId(string serverId, DateTime sent2ik, string ikMsgId);
		bool SendStatusUp(string userId);
		bool SendStatusDown(string userId);
		bool SendStatus(string userId, string status);
		void RegisterOnMessageForCezihAction(Action<MessageForCezih> onMessageForCezihAction);
		IDisposable StartConsuming();
		void StopConsuming();
	}
}
