/*
 * Sends four kinds of medical-aid messages through the health-care agent and turns the replies
 * into answers published by the base class. Each Send method follows the same path. It builds the
 * message from the entity's XML with MyHCAgent, picks a certificate, and signs the returned hash
 * once. It then sends by message id in a loop that repeats while HasSigNV and CheckIfRetryNeeded
 * call for another attempt. Request and retrieval replies go to the public OdgovorNa methods,
 * which fill in a missing payload or response id and publish an AnswerTransferData; reservation
 * and delivery replies go to EndRequestHelper. Failures are reported through
 * SendCezihMsgSenderException rather than thrown, and each method returns the reply's RequestId or
 * an empty string.
 */
using System;
using System.Xml;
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

namespace CezihIk.Messages
{
    /// <summary>
    /// Adds signing-certificate selection to the shared sending machinery of
    /// CezihMessageSenderBase; all message building, sending, retry counting and publishing go
    /// through inherited members.
    /// </summary>
    public class CezihPomagalaMessageSender : CezihMessageSenderBase, ICezihPomagalaMessageSender
    {
        /// <summary>
        /// Certificate used for signing and sending when _smartCardType holds the enum's default
        /// value.
        /// </summary>
        private readonly System.Security.Cryptography.X509Certificates.X509Certificate2 _userCertificate;
        /// <summary>
        /// Compared against default(SmartCardType) on every send to decide whether the certificate
        /// comes from the smart card or from _userCertificate.
        /// </summary>
        private readonly SmartCardType _smartCardType;
        /// <summary>
        /// Asked for a fresh certificate on each send when a non-default smart card type is
        /// configured.
        /// </summary>
        private readonly IAdvancedSecurityProvider _smartCard;

        /// <summary>
        /// The shared services go to the base class; only the two certificate sources and the card
        /// type are kept here.
        /// </summary>
        public CezihPomagalaMessageSender(
            IMessageHub messageHub, 
            IAdvancedSecurityProvider smartCard,
            IEntIkConventions entIkConventions,
            IEntIkInternals agent,
            IEntIkAnswerAdapter entIkAnswerAdapter,
            IXmlDigitalSigProvider xmlDigitalSignatureProviderExt,
            System.Security.Cryptography.X509Certificates.X509Certificate2 userCertificate,
            SmartCardType smartCardType,
            ILogger logger)
            : base(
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
        public string SendEPomagalaZahtjev(
            ICezihMessageEntity msg, 
            Func<string, bool> afterSendAction)
        {
            // Both checks run before anything is sent, so a null argument fails here and is never
            // reported as a sender exception.
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            const string logPrefix = nameof(SendEPomagalaZahtjev);
            // Passed only to CheckIfRetryNeeded so the retry decision can be made per message
            // type.
            var msgType = CezihMessage.EPomagalaZahtjev.ToString();

            ICreateMessageResponse create;
            try
            {
                // The create response supplies the MessageId used for sending and the MessageHash
                // that gets signed; if building fails, nothing is signed or sent.
                create = MyHCAgent.CreateMedicalAidRequest(msg.Xml, msg.PrescriberCode,msg.MedicalActivity);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }
         

            // Chosen once per call, so every retry reuses the same certificate that produced the
            // signature.
            var userCertificate =
                _smartCardType != default(SmartCardType) ? _smartCard.GetX509Certificate2(false) : _userCertificate;
            string digitalSignature;
            try
            {
                // The hash is signed once and the same signature is resent on every loop pass,
                // since the message id never changes between attempts.
                digitalSignature = MyXmlDigitalSignatureProviderExt.SignHash(create.MessageHash, userCertificate);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }

            Logger.LogDebug2(logPrefix + " after SignHash");

            // Stays null if no attempt returned a reply; OdgovorNaEPomagalaZahtjev turns a null
            // into a reported CytaviaException.
            IMedicalAidApproval responseMessage = null;
            // The retry budget starts at the base value and is replaced each pass by what
            // CheckIfRetryNeeded returns, so that method both counts down and ends the loop.
            var maxRetries = MaxRetriesOnSignatureError;
            int retryStatus;
            do
            {
                try
                {
                    // A reply of another type makes the cast throw, and a null reply makes the
                    // ErrorDetails access throw; both land in the general catch and count as a
                    // failed attempt.
                    responseMessage = (IMedicalAidApproval)MyHCAgent.SendMessage(
                        create.MessageId,
                        digitalSignature,
                        userCertificate);
                    var message = responseMessage.ErrorDetails;

                    Logger.LogDebug2(logPrefix + " after SendMessage");
                    // A false result from HasSigNV is the only successful exit from the loop;
                    // otherwise control falls through to the retry check.
                    if (!HasSigNV(message, msg.ServerId))
                        break;
                }
                catch (ObjectDisposedException e)
                {
                    Logger.LogException(string.Empty, e);
                    SendCezihMsgSenderException(msg, e);
                    return string.Empty;
                }
                catch (Exception e)
                {
                    Logger.LogException(string.Empty, e);
                    SendCezihMsgSenderException(msg, e);
                    if (ExceptionHelper.IsSecureChannelException(e))
                        return string.Empty;
                }

                // Worked example: if CheckIfRetryNeeded returns 2, the loop runs again and the
                // next call receives 2 as its budget; a return of 0 or less ends the loop with
                // whatever reply was last stored.
                retryStatus = CheckIfRetryNeeded(maxRetries, msgType, msg.ServerId);
                maxRetries = retryStatus;
            } while (retryStatus > 0);

            // The final reply, which may be null or may still carry error details after retries
            // run out, is passed on for publishing and determines the return value.
            return OdgovorNaEPomagalaZahtjev(msg, responseMessage, afterSendAction);
        }

        public string SendEPomagalaDohvat(
            ICezihMessageEntity msg, 
            Func<string, bool> afterSendAction)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            var msgType = CezihMessage.EPomagalaDohvat.ToString();

            ICreateMessageResponse create;
            try
            {
                // Retrieval requests need only the XML, with no prescriber code or medical
                // activity.
                create = MyHCAgent.CreateRetrieveMedicalAidRequestMessage(msg.Xml);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }

            var userCertificate =
                _smartCardType != default(SmartCardType) ? _smartCard.GetX509Certificate2(false) : _userCertificate;
            string digitalSignature;
            try
            {
                digitalSignature = MyXmlDigitalSignatureProviderExt.SignHash(create.MessageHash, userCertificate);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }

            // May still be null when the loop ends; OdgovorNaEPomagalaDohvat reports that case
            // itself and returns an empty string.
            IRetrieveMedicalAidApproval result = null;
            var maxRetries = MaxRetriesOnSignatureError;
            int retryStatus;
            do
            {
                try
                {
                    result = (IRetrieveMedicalAidApproval)MyHCAgent.SendMessage(
                        create.MessageId,
                        digitalSignature,
                        userCertificate);
                    var message = result.ErrorDetails;
                    if (!HasSigNV(message, msg.ServerId))
                        break;
                }
                catch (ObjectDisposedException e)
                {
                    SendCezihMsgSenderException(msg, e);
                    return string.Empty;
                }
                catch (Exception e)
                {
                    SendCezihMsgSenderException(msg, e);
                    if (ExceptionHelper.IsSecureChannelException(e))
                        return string.Empty;
                }

                retryStatus = CheckIfRetryNeeded(maxRetries, msgType, msg.ServerId);
                maxRetries = retryStatus;

            } while (retryStatus > 0);

            // The retrieval reply is published as an EpomagalaDohvatOdgovor answer by the public
            // method below.
            return OdgovorNaEPomagalaDohvat(msg, result, afterSendAction);
        }

        public string SendEPomagalaRezervacija(
            ICezihMessageEntity msg, 
            Func<string, bool> afterSendAction)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            var msgType = CezihMessage.EPomagalaRezervacija.ToString();

            ICreateMessageResponse create;
            try
            {
                // Reservation messages carry the medical activity but no prescriber code.
                create = MyHCAgent.CreateTakeoverMedicalAidRequestMessage(msg.Xml,msg.MedicalActivity);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }

            var userCertificate =
                _smartCardType != default(SmartCardType) ? _smartCard.GetX509Certificate2(false) : _userCertificate;
            string digitalSignature;
            try
            {
                digitalSignature = MyXmlDigitalSignatureProviderExt.SignHash(create.MessageHash, userCertificate);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }

            // Typed as IEndSendRequest, so the reply is finished by EndRequestHelper rather than
            // by an OdgovorNa method.
            IEndSendRequest result = null;

            var maxRetries = MaxRetriesOnSignatureError;
            int retryStatus;
            do
            {
                try
                {
                    result = (IEndSendRequest)MyHCAgent.SendMessage(
                        create.MessageId,
                        digitalSignature,
                        userCertificate);
                    var message = result.ErrorDetails;
                    if (!HasSigNV(message, msg.ServerId))
                        break;
                }
                catch (ObjectDisposedException e)
                {
                    SendCezihMsgSenderException(msg, e);
                    return string.Empty;
                }
                catch (Exception e)
                {
                    SendCezihMsgSenderException(msg, e);
                    if (ExceptionHelper.IsSecureChannelException(e))
                        return string.Empty;
                }

                retryStatus = CheckIfRetryNeeded(maxRetries, msgType, msg.ServerId);
                maxRetries = retryStatus;

            } while (retryStatus > 0);

            // Returns empty when no attempt produced a reply, without reporting anything further,
            // since the attempts already reported their errors.
            if (result == null)
                return string.Empty;

            const int answerType = (int)CezihAnswer.EpomagalaRezervacijaOdgovor;
            var answerTypeFormat = CezihAnswer.EpomagalaRezervacijaOdgovor.ToString();

            try
            {
                // The callback runs before EndRequestHelper and its bool result is ignored; if it
                // throws, EndRequestHelper is skipped and an empty string is returned.
                afterSendAction.Invoke(result.RequestId);
                EndRequestHelper(result, answerType, answerTypeFormat, result.RequestId, msg);
                return result.RequestId;
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }
        }

        public string SendEPomagalaIsporuka(
            ICezihMessageEntity msg, 
            Func<string, bool> afterSendAction)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            var msgType = CezihMessage.EPomagalaIsporuka.ToString();

            ICreateMessageResponse create;
            try
            {
                // Delivery messages follow the same create, sign and send path as reservations and
                // differ only in the create call and the answer type.
                create = MyHCAgent.CreateMedicalAidDeliveryMessage(msg.Xml,msg.MedicalActivity);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }

            var userCertificate =
                _smartCardType != default(SmartCardType) ? _smartCard.GetX509Certificate2(false) : _userCertificate;
            string digitalSignature;
            try
            {
                digitalSignature = MyXmlDigitalSignatureProviderExt.SignHash(create.MessageHash, userCertificate);
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }

            IEndSendRequest result = null;

            var maxRetries = MaxRetriesOnSignatureError;
            int retryStatus;
            do
            {
                try
                {
                    result = (IEndSendRequest)MyHCAgent.SendMessage(
                        create.MessageId,
                        digitalSignature,
                        userCertificate);
                    var message = result.ErrorDetails;
                    if (!HasSigNV(message, msg.ServerId))
                        break;
                }
                catch (ObjectDisposedException e)
                {
                    SendCezihMsgSenderException(msg, e);
                    return string.Empty;
                }
                catch (Exception e)
                {
                    SendCezihMsgSenderException(msg, e);
                    if (ExceptionHelper.IsSecureChannelException(e))
                        return string.Empty;
                }

                retryStatus = CheckIfRetryNeeded(maxRetries, msgType, msg.ServerId);
                maxRetries = retryStatus;

            } while (retryStatus > 0);

            // As with reservations, an empty string is returned when no attempt produced a reply.
            if (result == null)
                return string.Empty;

            const int answerType = (int)CezihAnswer.EpomagalaIsporukaOdgovor;
            var answerTypeFormat = CezihAnswer.EpomagalaIsporukaOdgovor.ToString();

            try
            {
                // The callback receives the RequestId before the end-request handling and can
                // cancel it only by throwing.
                afterSendAction.Invoke(result.RequestId);
                EndRequestHelper(result, answerType, answerTypeFormat, result.RequestId, msg);
                return result.RequestId;
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Public so that a retrieval reply from elsewhere can be published the same way; returns
        /// the RequestId on success and an empty string after any reported failure.
        /// </summary>
        public string OdgovorNaEPomagalaDohvat(
            ICezihMessageEntity msg,
            IRetrieveMedicalAidApproval result, 
            Func<string, bool> afterSendAction)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            const int answerType = (int)CezihAnswer.EpomagalaDohvatOdgovor;
            var answerName = CezihAnswer.EpomagalaDohvatOdgovor.ToString();

            try
            {
                // Null replies and empty request ids are reported directly here instead of being
                // thrown, so they skip the Logger call in the catch block.
                if (result == null)
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(answerName + ": result is null for: " + msg.Xml.Value));
                    return string.Empty;
                }

                var xmlPayload = result.ResultPayload;
                // An empty payload becomes a self-closing element named after the answer, for
                // example "<EpomagalaDohvatOdgovor/>", so the answer always carries XML.
                if (string.IsNullOrWhiteSpace(result.ResultPayload))
                    xmlPayload = "<" + answerName + "/>";

                // The callback and the published answer both depend on RequestId, so a missing id
                // stops processing before either happens.
                if (string.IsNullOrWhiteSpace(result.RequestId))
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(answerName + ": result.RequestId is empty for: " + msg.Xml.Value));
                    return string.Empty;
                }
                
                afterSendAction.Invoke(result.RequestId);
                
                var serviceResponseId = result.ResponseId;
                // A missing response id is replaced with a new GUID, so the published answer
                // always has one, but it will not match any id on the service side.
                if (string.IsNullOrWhiteSpace(serviceResponseId))
                    serviceResponseId = Guid.NewGuid().ToString();

                var messageTypeCode = string.Empty;
                var reasonCode = string.Empty;
                var textDetails = string.Empty;
                if (result.ErrorDetails != null)
                {
                    // Error details are copied into a list once and then formatted three ways;
                    // when there are none, the three fields stay empty strings.
                    var errorDetails = new System.Collections.Generic.List<IErrorDetails>(result.ErrorDetails);
                    messageTypeCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetails);
                    reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetails);
                    textDetails = MyEntIkAnswerAdapter.FormatTextDetails(errorDetails);
                }
                
                // Retrieval answers pass an empty author, while the request answer below fills it
                // from result.Author.
                var messageBody = new AnswerTransferData(
                    answerType,
                    xmlPayload,
                    string.Empty,
                    result.RequestId,
                    serviceResponseId,
                    result.AckCode.ToString(),
                    messageTypeCode,
                    reasonCode,
                    textDetails,
                    string.Empty,
                    msg.ServerId,msg.MessageFlags,0,
                    result.ResponseSendingTime,
                    MyEntIkAnswerAdapter.FormatRecipient(
                        result.RecipientID,
                        result.RecipientFirstName,
                        result.RecipientLastName,
                        result.RecipientMedicalInstitutionId));

                // Publishes the answer under its enum name; the method returns the RequestId only
                // after this succeeds.
                SendCezihMsgSenderAnswerReceived(msg, messageBody, answerName);

                return result.RequestId;
            }
            catch (Exception e)
            {
                Logger.LogException(string.Empty, e);
                SendCezihMsgSenderException(msg, e);
            }

            return string.Empty;
        }

        /// <summary>
        /// Same publishing steps as OdgovorNaEPomagalaDohvat, but a null reply or empty request id
        /// is thrown and caught below, so both end in one reported exception and an empty return.
        /// </summary>
        public string OdgovorNaEPomagalaZahtjev(
            ICezihMessageEntity msg,
            IMedicalAidApproval result, 
            Func<string, bool> afterSendAction)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            const string logPrefix = nameof(OdgovorNaEPomagalaZahtjev);

            const int answerType = (int)CezihAnswer.EpomagalaZahtjevOdgovor;
            var answerTypeFormat = CezihAnswer.EpomagalaZahtjevOdgovor.ToString();

            Logger.LogDebug2(logPrefix + " serverId=" + msg.ServerId);

            try
            {
                // Throwing here sends control to the catch, which reports the exception through
                // SendCezihMsgSenderException.
                if (result == null)
                    throw new CytaviaException(answerTypeFormat + ": result is null for: " + msg.Xml.Value);

                var xmlPayload = result.ResultPayload;
                if (string.IsNullOrWhiteSpace(result.ResultPayload))
                    xmlPayload = "<" + answerTypeFormat + "/>";

                if (string.IsNullOrWhiteSpace(result.RequestId))
                    throw new CytaviaException(answerTypeFormat + ": result.RequestId is empty for: " + msg.Xml.Value);
                
                // Called only once the reply has a RequestId, and before the answer is built, so a
                // throwing callback stops the answer from being published.
                afterSendAction.Invoke(result.RequestId);
                
                var serviceResponseId = result.ResponseId;
                if (string.IsNullOrWhiteSpace(serviceResponseId))
                    serviceResponseId = Guid.NewGuid().ToString();

                var messageTypeCode = string.Empty;
                var reasonCode = string.Empty;
                var textDetails = string.Empty;
                if (result.ErrorDetails != null)
                {
                    var errorDetails = new System.Collections.Generic.List<IErrorDetails>(result.ErrorDetails);
                    messageTypeCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetails);
                    reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetails);
                    textDetails = MyEntIkAnswerAdapter.FormatTextDetails(errorDetails);
                }
                
                var author = string.Empty;
                // The author attribute is formatted with an empty second argument and stays an
                // empty string when the reply has no author.
                if (result.Author != null)
                {
                    author = MyEntIkAnswerAdapter.FormatAuthorAttribute(
                        result.Author,
                        string.Empty);
                }

                var messageBody = new AnswerTransferData(
                    answerType,
                    xmlPayload,
                    string.Empty,
                    result.RequestId,
                    serviceResponseId,
                    result.AckCode.ToString(),
                    messageTypeCode,
                    reasonCode,
                    textDetails,
                    author,
                    msg.ServerId,msg.MessageFlags,0,
                    result.ResponseSendingTime,
                    MyEntIkAnswerAdapter.FormatRecipient(
                        result.RecipientID,
                        result.RecipientFirstName,
                        result.RecipientLastName,
                        result.RecipientMedicalInstitutionId));

                // Any exception from building or publishing is caught below, which reports it
                // without logging and returns an empty string.
                SendCezihMsgSenderAnswerReceived(msg, messageBody, answerTypeFormat);

                return result.RequestId;
            }
            catch (Exception e)
            {
                SendCezihMsgSenderException(msg, e);
            }

            return string.Empty;
        }
    }
}
