/*
 * Turns the two physical-therapy answer events raised by the health-care agent into
 * AnswerTransferData records and publishes them through the base class. Both handlers take the
 * same path: cast the EventArgs to the expected answer interface, flatten any error details with
 * the adapter, build the record, then publish it. A failed cast is only logged and the handler
 * returns. A failure after the cast is published as a receive exception that carries the request
 * and response ids.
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
	public class CezihFtukAnswersReceiver : CezihAnswerReceiverBase, ICezihFtukAnswersReceiver
	{
		public CezihFtukAnswersReceiver(IMessageHub messageHub, IEntIkAnswerAdapter entIkAnswerAdapter, ILogger logger) : base(messageHub, entIkAnswerAdapter, logger)
		{ }

		/// <summary>
		/// Handles the approval answer; unlike the result handler, it also copies the response
		/// sending time into the record.
		/// </summary>
		public void HCAgentOnPhysicalTherapyApproval(object sender, System.EventArgs e)
		{
			Preconditions.CheckNotNull(e, nameof(e));
			// The enum's numeric value becomes the record's type code, while its name is the
			// answer type on the published message.
			CezihAnswer cezihAnswer = CezihAnswer.PhysicalTherapyApproval;
			string answerId = cezihAnswer.ToString();

			IPhysicalTherapyApproval hcPhysicalTherapyApproval = null;

			try
			{
				// If the argument does not implement the interface, the cast throws
				// InvalidCastException; it is logged and nothing is published for that event.
				hcPhysicalTherapyApproval = (IPhysicalTherapyApproval)e;
			}
			catch (System.Exception ex)
			{
				Logger.LogException($"{nameof(CezihFtukAnswersReceiver)}.{nameof(HCAgentOnPhysicalTherapyApproval)}", ex);
				return;
			}

			try
			{
				string messageTypeCode = string.Empty;
				string reasonCode = string.Empty;
				string textDetails = string.Empty;

				if (hcPhysicalTherapyApproval.ErrorDetails != null)
				{
					// The adapter takes a List, so the details are copied once and the same list
					// feeds all three formatters; each output joins one value per error in list
					// order, so position n in every string belongs to the same error.
					List<IErrorDetails> errorList = new List<IErrorDetails>(hcPhysicalTherapyApproval.ErrorDetails);

					messageTypeCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorList);
					reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorList);
					textDetails = MyEntIkAnswerAdapter.FormatTextDetails(errorList);
				}

				// Arguments are positional: nullable strings from the answer fall back to empty,
				// and slots this answer does not fill get empty strings and zero.
				IAnswerTransferData answer = new AnswerTransferData(
					(int)cezihAnswer,
					hcPhysicalTherapyApproval.ResultPayload ?? string.Empty,
					string.Empty,
					hcPhysicalTherapyApproval.RequestId ?? string.Empty,
					hcPhysicalTherapyApproval.ResponseId ?? string.Empty,
					hcPhysicalTherapyApproval.AckCode.ToString(),
					messageTypeCode,
					reasonCode,
					textDetails,
					MyEntIkAnswerAdapter.FormatAuthorAttribute(hcPhysicalTherapyApproval.Author, string.Empty),
					string.Empty,
					string.Empty,
					0,
					hcPhysicalTherapyApproval.ResponseSendingTime ?? string.Empty,
					string.Empty
				);

				SendAnswerReceived(answer, answerId);
			}
			catch (System.Exception ex)
			{
				// Reached when formatting, building the record or the argument check in
				// SendAnswerReceived throws; publish failures are already caught inside
				// SendAnswerReceived.
				SendCezihAnswerReceiveException(answerId, hcPhysicalTherapyApproval.RequestId ?? string.Empty, hcPhysicalTherapyApproval.ResponseId ?? string.Empty, ex);
			}
		}

		/// <summary>
		/// Same flow as the approval handler, but it reads Payload instead of ResultPayload and
		/// leaves the sending-time slot empty.
		/// </summary>
		public void HCAgentOnPhysicalTherapyResult(object sender, System.EventArgs e)
		{
			Preconditions.CheckNotNull(e, nameof(e));

			CezihAnswer cezihAnswer = CezihAnswer.PhysicalTherapyResult;
			string answerId = cezihAnswer.ToString();

			IPhysicalTherapyResult hcPhysicalTherapyResult = null;

			try
			{
				hcPhysicalTherapyResult = (IPhysicalTherapyResult)e;
			}
			catch (System.Exception ex)
			{
				Logger.LogException($"{nameof(CezihFtukAnswersReceiver)}.{nameof(HCAgentOnPhysicalTherapyResult)}", ex);
				return;
			}

			try
			{
				string messageTypeCode = string.Empty;
				string reasonCode = string.Empty;
				string textDetails = string.Empty;

				if (hcPhysicalTherapyResult.ErrorDetails != null)
				{
					List<IErrorDetails> errorList = new List<IErrorDetails>(hcPhysicalTherapyResult.ErrorDetails);

					messageTypeCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorList);
					reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorList);
					textDetails = MyEntIkAnswerAdapter.FormatTextDetails(errorList);
				}

				IAnswerTransferData answer = new AnswerTransferData(
					(int)cezihAnswer,
					hcPhysicalTherapyResult.Payload ?? string.Empty,
					string.Empty,
					hcPhysicalTherapyResult.RequestId ?? string.Empty,
					hcPhysicalTherapyResult.ResponseId ?? string.Empty,
					hcPhysicalTherapyResult.AckCode.ToString(),
					messageTypeCode,
					reasonCode,
					textDetails,
					MyEntIkAnswerAdapter.FormatAuthorAttribute(hcPhysicalTherapyResult.Author, string.Empty),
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
				SendCezihAnswerReceiveException(answerId, hcPhysicalTherapyResult.RequestId ?? string.Empty, hcPhysicalTherapyResult.ResponseId ?? string.Empty, ex);
			}
		}
	}
}
