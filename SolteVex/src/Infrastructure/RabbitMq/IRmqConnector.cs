using Pelneto.FailureHandling;
using System;

namespace SolteVex.Infrastructure.RabbitMq
{
	public interface IRmqConnector : IDisposable
	{
		// RmqConventions are part of RmqConnector (source of transient data providing values for specific needs)
		IRmqConventions RmqConventions { get; }

		Result SendLogin();
		Result SendLogout();
		Result SendError(string errorCode, string errorMessage);

		/// <summary>
		/// Šalju se header informacije o potpisanoj datoteci (originalni naziv, tip, potpisnik, ...) direktno od Signera prema Cytavia agentu
		/// </summary>
		Result SendSignedHeader(SignedHeader response);
		Result SendSignedContent(SignedContent response);

		/// <summary>
		/// Handlers must be registered before Consume, or arriving messages have no action to run.
		/// </summary>
		void RegisterSignRequestAction(Action<SignRequestHeader> onSignRequestAction);
		void RegisterSignContentAction(Action<SignRequestContent> onSignContentAction);
		void RegisterSignedHeaderAckAction(Action<SignedHeaderAck> onSignedHeaderAckAction);
		void RegisterSignedContentAckAction(Action<SignedContentAck> onSignedContentAckAction);
		void RegisterActionRequestAction(Action<ActionRequest> onActionRequestAction);
		/// <summary>
		/// Starts delivery to the registered handlers.
		/// </summary>
		Result Consume();

	}
}
