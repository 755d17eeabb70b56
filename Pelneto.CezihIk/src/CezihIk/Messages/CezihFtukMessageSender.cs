/*
 * Sends three kinds of physical-therapy messages through the HC agent, publishes the results on
 * the message hub and returns the request id, or an empty string on failure. The three kinds are
 * request, retrieve and result. Each public method follows the same path. It asks the agent to
 * build the message from the entity XML and picks a certificate. It signs the message hash and
 * sends it, retrying as the base class allows. Failures at any step are published as exception
 * events. The request and retrieve answers are turned into answer-received events, so callers
 * learn outcomes from the hub rather than from exceptions.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Pelneto.CezihSupport;
using Pelneto.Extensions;
using Pelneto.Log;
using Pelneto.Util;
using CezihContracts;
using CezihContracts.Entity;
using CezihContracts.EntIk;
using CezihContracts.Metadata;
using CezihIk.Answers;
using CezihIk.IntegrationComponent;
using com.ericsson.healthcare;
using Easy.MessageHub;
using Newtonsoft.Json;

namespace CezihIk.Messages
{
    public class CezihFtukMessageSender : CezihMessageSenderBase, ICezihFtukMessageSender
    {
        /// <summary>
        /// Certificate used for signing and sending when the configured card type is NotSmartCard.
        /// </summary>
        private readonly X509Certificate2 _userCertificate;
        private readonly SmartCardType _smartCardType;
        /// <summary>
        /// Supplies the certificate whenever the card type is anything other than NotSmartCard.
        /// </summary>
        private readonly IAdvancedSecurityProvider _smartCard;

        public CezihFtukMessageSender(IMessageHub messageHub,
            IAdvancedSecurityProvider smartCard,
            IEntIkConventions entIkConventions,
            IEntIkInternals agent,
            IEntIkAnswerAdapter entIkAnswerAdapter,
            IXmlDigitalSigProvider xmlDigitalSignatureProviderExt,
            X509Certificate2 userCertificate,
            SmartCardType smartCardType,
            ILogger logger
        ) : base(
            messageHub,
            entIkConventions,
            agent,
            entIkAnswerAdapter,
            xmlDigitalSignatureProviderExt,
            logger)
        {
            _userCertificate = userCertificate;
            _smartCardType = smartCardType;
            _smartCard = smartCard;
        }

        /// <summary>
        /// Sends a therapy request and returns the agent's RequestId. Each failure is published
        /// through SendCezihMsgSenderException and returns an empty string. Such failures include
        /// building, signing, sending on a secure-channel or disposed error, or handling the
        /// answer.
        /// </summary>
        public string SendEFtukZahtjev(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            string messageType = CezihMessage.eFtukZahtjev.ToString();

            ICreateMessageResponse response;
            try
            {
                // The agent builds the message and returns the MessageId and MessageHash that the
                // signing and sending steps below depend on.
                response = MyHCAgent.CreatePhysicalTherapyRequestMessage(msg.Xml);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }


            // The certificate is resolved on every call, so a smart card certificate is read fresh
            // for each message.
            X509Certificate2 userCertificate = _smartCardType != SmartCardType.NotSmartCard
                ? _smartCard.GetX509Certificate2()
                : _userCertificate;

            string signedHash;
            try
            {
                // Only the hash produced by the agent is signed, and the same certificate is later
                // passed to SendMessage.
                signedHash = MyXmlDigitalSignatureProviderExt.SignHash(response.MessageHash, userCertificate);
            }
            catch (Exception e)
            { 
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }

            // Stays null if every attempt throws a non-secure-channel exception. The handling
            // after the loop then fails on it and reports through the catch block.
            IEndSendRequest answer = null;
            var retry = MaxRetriesOnSignatureError;
            // The loop always makes at least one attempt, and the retry count sets the total. With
            // MaxRetriesOnSignatureError = 3, CheckIfRetryNeeded returns 2, then 1, then 0, giving
            // three attempts with a sleep after the first two. With a value of 1 or less, only one
            // attempt is made.
            do
            {
                try
                {
                    answer = MyHCAgent.SendMessage(response.MessageId, signedHash, userCertificate);
                    // An answer without an INVALID_APPLICATION_SIGNATURE error ends the loop.
                    // Other error codes are not retried and are passed on in the answer event.
                    if (!HasSigNV(answer.ErrorDetails, msg.ServerId)) break;
                }
                catch (ObjectDisposedException ode0)
                {
                    // A disposed agent or resource stops at once with no retry.
                    SendCezihMsgSenderException(msg, ode0);
                    return string.Empty;
                }
                catch (Exception e)
                {
                    SendCezihMsgSenderException(msg, e);
                    // Secure-channel failures end the call. Any other exception falls through to
                    // the retry check.
                    if (ExceptionHelper.IsSecureChannelException(e)) return string.Empty;
                }
            } while ((retry = CheckIfRetryNeeded(retry, messageType, msg.ServerId)) > 0);

            var answerType = CezihAnswer.eFtukOdgovor;
            messageType = answerType.ToString();
            try
            {
                // The caller's callback runs before the answer event is published, so it sees the
                // RequestId first.
                afterSendAction(answer.RequestId);
                // Publishes an answer event with a placeholder payload built from the eFtukOdgovor
                // name, plus the ack, reason and error text from the answer.
                EndRequestHelper(answer, (int) answerType, messageType, answer.RequestId, msg);
                return answer.RequestId;
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Sends a therapy retrieve message with the same build, sign and retry steps as the
        /// request. The answer is handed to OdgovorNaEFtukDohvat, which publishes the result and
        /// returns its RequestId.
        /// </summary>
        public string SendEFtukDohvat(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));


            string messageType = CezihMessage.eFtukDohvat.ToString();

            ICreateMessageResponse response;
            try
            {
                response = MyHCAgent.CreatePhysicalTherapyRetrieveMessage(msg.Xml);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }


            X509Certificate2 userCertificate = _smartCardType != SmartCardType.NotSmartCard
                ? _smartCard.GetX509Certificate2()
                : _userCertificate;


            string signedHash;
            try
            {
                signedHash = MyXmlDigitalSignatureProviderExt.SignHash(response.MessageHash, userCertificate);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }


            IPhysicalTherapyRetrieveResult answer = null;
            var retry = MaxRetriesOnSignatureError;
            do
            {
                try
                {
                    answer = MyHCAgent.SendMessage(response.MessageId, signedHash, userCertificate);
                    // The retrieve result carries its own ErrorDetails, and these are checked for
                    // a signature error just as in the request path.
                    if (!HasSigNV(answer.ErrorDetails, msg.ServerId)) break;
                }
                catch (ObjectDisposedException ode0)
                {
                    SendCezihMsgSenderException(msg, ode0);
                    return string.Empty;
                }
                catch (Exception e)
                {
                    SendCezihMsgSenderException(msg, e);
                    if (ExceptionHelper.IsSecureChannelException(e)) return string.Empty;
                }
            } while ((retry = CheckIfRetryNeeded(retry, messageType, msg.ServerId)) > 0);

            // Also reached after the retries run out. The answer may then be null or still hold
            // the signature error, and OdgovorNaEFtukDohvat handles both.
            return OdgovorNaEFtukDohvat(msg, answer, afterSendAction);
        }

        /// <summary>
        /// Sends a therapy result message. Unlike the other two, the agent returns a plain string
        /// that is passed to the callback and returned as is. It is never checked for a signature
        /// error.
        /// </summary>
        public string SendEFtukIzvrsenje(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            string messageType = CezihMessage.eFtukIzvrsenje.ToString();

            ICreateMessageResponse response;
            try
            {
                response = MyHCAgent.CreatePhysicalTherapyResultMessage(msg.Xml);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }


            X509Certificate2 userCertificate = _smartCardType != SmartCardType.NotSmartCard
                ? _smartCard.GetX509Certificate2()
                : _userCertificate;


            string signedHash;

            try
            {
                signedHash = MyXmlDigitalSignatureProviderExt.SignHash(response.MessageHash, userCertificate);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }

            var retry = MaxRetriesOnSignatureError;
            do
            {
                try
                {
                    // Any string returned ends the loop at once. Only a non-secure-channel
                    // exception causes another attempt.
                    string answer = MyHCAgent.SendMessage(response.MessageId, signedHash, userCertificate);
                    afterSendAction(answer);
                    return answer;
                }
                catch (ObjectDisposedException ode0)
                {
                    SendCezihMsgSenderException(msg, ode0);
                    return string.Empty;
                }
                catch (Exception e)
                {
                    SendCezihMsgSenderException(msg, e);
                    if (ExceptionHelper.IsSecureChannelException(e)) return string.Empty;
                }
            } while ((retry = CheckIfRetryNeeded(retry, messageType, msg.ServerId)) > 0);

            // Reached only when every attempt threw a non-secure-channel exception.
            return string.Empty;
        }

        /// <summary>
        /// Turns a retrieve result into an answer-received event and returns its RequestId. A null
        /// result, a blank RequestId or any exception is published as an exception event instead,
        /// and yields an empty string.
        /// </summary>
        private string OdgovorNaEFtukDohvat(ICezihMessageEntity msg, IPhysicalTherapyRetrieveResult result,
            Func<string, bool> afterSendAction)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            const CezihAnswer answerType = CezihAnswer.eFtukDohvatOdgovor;

            string responseMessage = answerType.ToString();
            try
            {
                var xmlZahtjev = msg.Xml;
                // A null result is reported with the request XML's Value in the message.
                if (result == null)
                {
                    SendCezihMsgSenderException(msg,
                        new CytaviaException(responseMessage + ": result is null for: " + xmlZahtjev.Value));
                    return string.Empty;
                }

                string resultPayload = result.ResultPayload;


                // A blank payload is replaced by an empty element named after the answer type,
                // giving "<eFtukDohvatOdgovor/>".
                if (string.IsNullOrWhiteSpace(result.ResultPayload))
                    resultPayload = "<" + responseMessage + "/>";

                // Without a RequestId there is nothing to link the answer to, so nothing is
                // published as an answer.
                if (string.IsNullOrWhiteSpace(result.RequestId))
                {
                    SendCezihMsgSenderException(msg,
                        new CytaviaException(responseMessage + ": result.RequestId is empty for: " + xmlZahtjev.Value));
                    return string.Empty;
                }

                // The callback runs before the event is built and published, as in the request
                // path.
                afterSendAction(result.RequestId);

                var responseId = result.ResponseId;
                // A blank ResponseId is replaced by a new GUID, so the published answer always has
                // an id.
                if (string.IsNullOrWhiteSpace(responseId)) responseId = Guid.NewGuid().ToString();

                string textDetails = string.Empty;
                string messageType = string.Empty;
                string reasonCode = string.Empty;
                // When there are no error details, the message type, reason code and text stay
                // empty strings.
                if (result.ErrorDetails != null)
                {
                    var errors = new List<IErrorDetails>(result.ErrorDetails);
                    messageType = MyEntIkAnswerAdapter.FormatMessageTypeCode(errors);
                    reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errors);
                    textDetails = MyEntIkAnswerAdapter.FormatTextDetails(errors);
                }

                // The approvals from the result travel as a JSON string, and the recipient is
                // formatted by the answer adapter.
                var transferData = new AnswerTransferData(
                    (int) answerType,
                    resultPayload,
                    SerializeApprovalsInfo(result.PhysicalTherapyApprovalInfo),
                    result.RequestId,
                    responseId,
                    result.AckCode.ToString(),
                    messageType,
                    reasonCode,
                    textDetails,
                    string.Empty,
                    msg.ServerId,
                    msg.MessageFlags,
                    0,
                    result.ResponseSendingTime,
                    MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName,
                        result.RecipientLastName, result.RecipientMedicalInstitutionId)
                );

                SendCezihMsgSenderAnswerReceived(msg, transferData, responseMessage);
                return result.RequestId;
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
            }

            return string.Empty;
        }

        /// <summary>
        /// Flattens each approval into a PhysicalTherapyApprovalDataTransfer, with its error texts
        /// and its author's name, role, contact and address, then returns the array as JSON. A
        /// missing info object or approval array gives an empty string. An empty array gives "[]".
        /// </summary>
        private string SerializeApprovalsInfo(IPhysicalTherapyApprovalsInfo physicalTherapyApprovalInfo)
        {
            if (physicalTherapyApprovalInfo == null) return string.Empty;

            var physicalTherapyApproval = physicalTherapyApprovalInfo.PhysicalTherapyApproval;
            if (physicalTherapyApproval == null) return string.Empty;

            IPhysicalTherapyApprovalDataTransfer[] dataTransfer =
                new PhysicalTherapyApprovalDataTransfer[physicalTherapyApproval.Length];
            for (int index = 0; index < physicalTherapyApproval.Length; index++)
            {
                IPhysicalTherapyApproval approval = physicalTherapyApproval[index];

                var provider = approval.Author;

                string messageTypeCode = string.Empty, reasonCode = string.Empty, textDetails = string.Empty;
                // Errors on one approval are formatted on their own and stored with that approval,
                // separate from the result-level errors.
                if (approval.ErrorDetails != null)
                {
                    var errors = new List<IErrorDetails>(approval.ErrorDetails);
                    messageTypeCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errors);
                    reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errors);
                    textDetails = MyEntIkAnswerAdapter.FormatTextDetails(errors);
                }

                // Reads Author and Author.Address directly, so each approval is expected to carry
                // both.
                dataTransfer[index] = new PhysicalTherapyApprovalDataTransfer(
                    approval.RequestId, approval.ResponseId, approval.ResponseSendingTime,
                    approval.ResultPayload,
                    approval.AckCode.ToString(),
                    messageTypeCode, reasonCode, textDetails,
                    provider.FirstName, provider.LastName,
                    provider.MedicalTeamId,
                    provider.RoleCode.ToString(), provider.InstanceIdentifier,
                    provider.TelecommunicationAddress,
                    provider.Address.City, provider.Address.PostalCode, provider.Address.StreetName,
                    provider.Address.HouseNumber, provider.Address.Country);
            }

            return JsonConvert.SerializeObject(dataTransfer);
        }
    }
}
