/*
 * Turns the home health-care result event raised by the agent into an AnswerTransferData record
 * and publishes it through the base class. The handler casts the EventArgs to
 * IHomeHealthCareResult, and if that cast fails it logs and returns. Otherwise it flattens the
 * error details with the adapter, builds the record and publishes it. Any failure after the cast
 * is published as a receive exception keyed by the request and response ids.
 */
using Pelneto.Extensions;
using Pelneto.Log;
using CezihContracts.EntIk;
using CezihContracts.Metadata;
using com.ericsson.healthcare;
using Easy.MessageHub;
using System.Collections.Generic;

namespace CezihIk.Answers
{
	public class CezihNjegaAnswerReceiver : CezihAnswerReceiverBase, INjegaAnswersReceiver
	{
		public CezihNjegaAnswerReceiver(IMessageHub messageHub, IEntIkAnswerAdapter entIkAnswerAdapter, ILogger logger) : base(messageHub, entIkAnswerAdapter, logger)
		{ }

		public void HCAgentOnHomeHealthCareResult(object sender, System.EventArgs e)
		{
			Preconditions.CheckNotNull(e, nameof(e));

			CezihAnswer cezihAnswer = CezihAnswer.HomeHealthCareResult;
			string answerId = cezihAnswer.ToString();

			IHomeHealthCareResult homeHealthCareResult = null;

			try
			{
				// An argument of another type makes this cast throw, which ends the handler after
				// logging, with no receive exception published.
				homeHealthCareResult = (IHomeHealthCareResult)e;
			}
			catch (System.Exception ex)
			{
				Logger.LogException($"{nameof(CezihNjegaAnswerReceiver)}.{nameof(HCAgentOnHomeHealthCareResult)}", ex);
				return;
			}

			try
			{
				string messageTypeCode = string.Empty;
				string reasonCode = string.Empty;
				string textDetails = string.Empty;

				// With no details, all three error fields stay as empty strings; an empty
				// collection gives the same result, because joining no values yields an empty
				// string.
				if (homeHealthCareResult.ErrorDetails != null)
				{
					List<IErrorDetails> errorList = new List<IErrorDetails>(homeHealthCareResult.ErrorDetails);

					messageTypeCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorList);
					reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorList);
					textDetails = MyEntIkAnswerAdapter.FormatTextDetails(errorList);
				}

				// Payload, ids, acknowledgement code, error fields and author are carried; the
				// sending-time and recipient slots stay empty for this answer.
				IAnswerTransferData answer = new AnswerTransferData(
					(int)cezihAnswer,
					homeHealthCareResult.Payload ?? string.Empty,
					string.Empty,
					homeHealthCareResult.RequestId ?? string.Empty,
					homeHealthCareResult.ResponseId ?? string.Empty,
					homeHealthCareResult.AckCode.ToString(),
					messageTypeCode,
					reasonCode,
					textDetails,
					MyEntIkAnswerAdapter.FormatAuthorAttribute(homeHealthCareResult.Author, string.Empty),
					string.Empty,
					string.Empty,
					0,
					string.Empty,
					string.Empty
				);

				SendAnswerReceived(answer, answerId);
			}
			catch (System.Exception ex)
			{
				SendCezihAnswerReceiveException(answerId, homeHealthCareResult.RequestId ?? string.Empty, homeHealthCareResult.ResponseId ?? string.Empty, ex);
			}
		}
	}
}
