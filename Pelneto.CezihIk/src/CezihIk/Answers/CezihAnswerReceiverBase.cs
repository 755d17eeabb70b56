/*
 * Shared plumbing for the answer receivers. Each Send method hands one payload to the injected
 * message hub. Publish failures are caught and logged with the message identifiers, so they never
 * reach the agent event that started the work. Subclasses turn incoming agent events into transfer
 * data, then call SendAnswerReceived on success or SendCezihAnswerReceiveException when the
 * conversion throws.
 */
using Pelneto.Log;
using CezihContracts.EntIk;
using CezihContracts.Infrastructure;
using Easy.MessageHub;

namespace CezihIk.Answers
{
	public class CezihAnswerReceiverBase
	{
		/// <summary>
		/// Kept here so every subclass formats error lists, authors and recipients through the same
		/// adapter.
		/// </summary>
		protected IEntIkAnswerAdapter MyEntIkAnswerAdapter { get; set; }
		protected ILogger Logger { get; set; }
		protected IMessageHub MyMessageHub { get; }

		public CezihAnswerReceiverBase(IMessageHub messageHub, IEntIkAnswerAdapter entIkAnswerAdapter, ILogger logger)
		{
			MyMessageHub = messageHub;
			MyEntIkAnswerAdapter = entIkAnswerAdapter;
			Logger = logger;
		}

		protected void SendAnswerReceived(IAnswerTransferData answer, string answerType)
		{
			// The argument check sits outside the try, so whatever it throws goes to the caller
			// instead of being logged here.
			Pelneto.Extensions.Preconditions.CheckNotNull(answer, nameof(answer));

			try
			{
				MyMessageHub.Publish(new CezihAnswerReceiverAnswerReceived(answer, answerType));
			}
			catch (System.Exception e)
			{
				Logger.LogException($"IkMessageId={answer.IkMessageId} IkAnswerId={answer.IkAnswerId}", e);
			}
		}

		protected void SendCezihAnswerReceiveException(string answerType, string requestId, string responseId, System.Exception e)
		{
			try
			{
				// Null identifiers become empty strings, so the published exception message never
				// carries null ids.
				MyMessageHub.Publish(new CezihAnswerReceiverException(answerType, requestId ?? string.Empty, responseId ?? string.Empty, e));
			}
			catch (System.Exception ex)
			{
				Logger.LogException($"AnswerType={answerType} IkMessageId={requestId} IkAnswerId={responseId}", ex);
			}
		}

		protected void SendMessageSentInfo(MessageSentInfo mi)
		{
			Pelneto.Extensions.Preconditions.CheckNotNull(mi, nameof(mi));

			try
			{
				MyMessageHub.Publish(mi);
			}
			catch (System.Exception e)
			{
				Logger.LogException($"MessageType={mi.MessageTypeCode} IkMessageId={mi.RequestId} IkAnswerId={mi.ResponseId}", e);
			}
		}

		protected void SendPatientInfo(PatientInfoTransferData data)
		{
			Pelneto.Extensions.Preconditions.CheckNotNull(data, nameof(data));

			try
			{
				MyMessageHub.Publish(data);
			}
			catch (System.Exception e)
			{
				Logger.LogException($"Mbo={data.Mbo} IkMessageId={data.IkMessageId} IkAnswerId={data.IkAnswerId}", e);
			}
		}
	}
}
