/*
 * Turns the two medical-aid answer events raised by the agent, approval and delivery, into
 * AnswerTransferData records published through the base class. Both handlers follow the same flow:
 * cast EventArgs to the answer interface, log and return if that fails, flatten the error details,
 * build the record and publish it. Later failures are reported as receive exceptions keyed by the
 * request and response id. The approval record also carries the response sending time and a single
 * recipient string. The delivery record passes its medical activity to the author formatter.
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
	public class CezihPomagalaAnswersReceiver : CezihAnswerReceiverBase, IPomagalaAnswersReceiver
	{
		public CezihPomagalaAnswersReceiver(IMessageHub messageHub, IEntIkAnswerAdapter entIkAnswerAdapter, ILogger logger) : base(messageHub, entIkAnswerAdapter, logger)
		{ }

		public void HCAgentOnMedicalAidApproval(object sender, System.EventArgs e)
		{
			Preconditions.CheckNotNull(e, nameof(e));
			CezihAnswer cezihAnswer = CezihAnswer.MedicalAidApproval;
			string answerId = cezihAnswer.ToString();

			IMedicalAidApproval medicalAidApproval = null;

			try
			{
				// A wrong argument type throws here and is only logged, so no answer or exception
				// message is published for it.
				medicalAidApproval = (IMedicalAidApproval)e;
			}
			catch (System.Exception ex)
			{
				Logger.LogException($"{nameof(CezihPomagalaAnswersReceiver)}.{nameof(HCAgentOnMedicalAidApproval)}", ex);
				return;
			}

			try
			{
				string messageTypeCode = string.Empty;
				string reasonCode = string.Empty;
				string textDetails = string.Empty;

				if (medicalAidApproval.ErrorDetails != null)
				{
					// Copied into a List because the adapter's formatters take one; the three
					// strings keep one entry per error, in the same order.
					List<IErrorDetails> errorList = new List<IErrorDetails>(medicalAidApproval.ErrorDetails);

					messageTypeCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorList);
					reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorList);
					textDetails = MyEntIkAnswerAdapter.FormatTextDetails(errorList);
				}

				// The last argument packs recipient id, first name, last name and institution id
				// into one string. With parts a, b, c, d and delimiter ";" it yields "a;b;c;d",
				// and null parts become empty, so four slots are always kept.
				IAnswerTransferData answer = new AnswerTransferData(
					(int)cezihAnswer,
					medicalAidApproval.ResultPayload ?? string.Empty,
					string.Empty,
					medicalAidApproval.RequestId ?? string.Empty,
					medicalAidApproval.ResponseId ?? string.Empty,
					medicalAidApproval.AckCode.ToString(),
					messageTypeCode,
					reasonCode,
					textDetails,
					MyEntIkAnswerAdapter.FormatAuthorAttribute(medicalAidApproval.Author, string.Empty),
					string.Empty,
					string.Empty,
					0,
					medicalAidApproval.ResponseSendingTime ?? string.Empty,
					MyEntIkAnswerAdapter.FormatRecipient(
						medicalAidApproval.RecipientID,
						medicalAidApproval.RecipientFirstName,
						medicalAidApproval.RecipientLastName,
						medicalAidApproval.RecipientMedicalInstitutionId)
				);

				SendAnswerReceived(answer, answerId);
			}
			catch (System.Exception ex)
			{
				SendCezihAnswerReceiveException(answerId, medicalAidApproval.RequestId ?? string.Empty, medicalAidApproval.ResponseId ?? string.Empty, ex);
			}
		}

		/// <summary>
		/// Differs from approval: it reads Payload rather than ResultPayload, fills no sending time
		/// or recipient, and passes the medical activity to the author formatter.
		/// </summary>
		public void HCAgentOnMedicalAidDelivery(object sender, System.EventArgs e)
		{
			Preconditions.CheckNotNull(e, nameof(e));
			CezihAnswer cezihAnswer = CezihAnswer.MedicalAidDelivery;
			string answerId = cezihAnswer.ToString();

			IMedicalAidDelivery medicalAidDelivery = null;

			try
			{
				medicalAidDelivery = (IMedicalAidDelivery)e;
			}
			catch (System.Exception ex)
			{
				Logger.LogException($"{nameof(CezihPomagalaAnswersReceiver)}.{nameof(HCAgentOnMedicalAidDelivery)}", ex);
				return;
			}

			try
			{
				string messageTypeCode = string.Empty;
				string reasonCode = string.Empty;
				string textDetails = string.Empty;

				if (medicalAidDelivery.ErrorDetails != null)
				{
					List<IErrorDetails> errorList = new List<IErrorDetails>(medicalAidDelivery.ErrorDetails);

					messageTypeCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorList);
					reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorList);
					textDetails = MyEntIkAnswerAdapter.FormatTextDetails(errorList);
				}

				IAnswerTransferData answer = new AnswerTransferData(
					(int)cezihAnswer,
					medicalAidDelivery.Payload ?? string.Empty,
					string.Empty,
					medicalAidDelivery.RequestId ?? string.Empty,
					medicalAidDelivery.ResponseId ?? string.Empty,
					medicalAidDelivery.AckCode.ToString(),
					messageTypeCode,
					reasonCode,
					textDetails,
					MyEntIkAnswerAdapter.FormatAuthorAttribute(medicalAidDelivery.Author, medicalAidDelivery.MedicalActivity),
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
				// Catches exceptions thrown while formatting or building the record; publish
				// errors are handled inside SendAnswerReceived itself.
				SendCezihAnswerReceiveException(answerId, medicalAidDelivery.RequestId ?? string.Empty, medicalAidDelivery.ResponseId ?? string.Empty, ex);
			}
		}
	}
}
