/*
 * Builds, signs and sends home health care messages through an agent inherited from the base
 * sender, then reports each outcome as an event. Each public send method follows the same path.
 * The caller's XML becomes a message with an id and a hash, the hash is signed with a certificate
 * from the smart card or the configured one, and the agent sends the message id with the signed
 * hash inside a retry loop. Failures at any step go to SendCezihMsgSenderException, and the method
 * returns an empty string instead of throwing. On success the caller's afterSendAction receives
 * the request id, and the answer goes to the base answer helpers; retrieve results are first
 * turned into an answer record that holds a JSON list of requests.
 */
#region

using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using com.ericsson.healthcare;
using CezihContracts;
using CezihContracts.EntIk;
using CezihContracts.Entity;
using CezihContracts.Metadata;
using Easy.MessageHub;
using Newtonsoft.Json;
using Pelneto.CezihSupport;
using CezihIk.Answers;
using CezihIk.IntegrationComponent;
using Pelneto.Extensions;
using Pelneto.Util;

#endregion

namespace CezihIk.Messages
{
    /// <summary>
    /// Shares the hub, conventions, agent, answer adapter, signature provider and logger with its
    /// base class; only the certificate source is its own state.
    /// </summary>
    public class CezihNjegaMessageSender : CezihMessageSenderBase, ICezihNjegaMessageSender
    {
        #region Fields            

        /// <summary>
        /// Certificate used for signing when _smartCardType is SmartCardType.None.
        /// </summary>
        private readonly X509Certificate2 _userCertificate;
        /// <summary>
        /// Chooses the certificate source: any value other than None makes every send ask
        /// _smartCard for its certificate instead of using _userCertificate.
        /// </summary>
        private readonly SmartCardType _smartCardType;
        private readonly IAdvancedSecurityProvider _smartCard;

        #endregion

        #region Constructor

        /// <summary>
        /// No argument is checked here; a null smartCard only matters once a send runs with a card
        /// type other than None.
        /// </summary>
        public CezihNjegaMessageSender(IMessageHub messageHub, IAdvancedSecurityProvider smartCard,
            IEntIkConventions entIkConventions, IEntIkInternals agent, IEntIkAnswerAdapter entIkAnswerAdapter,
            IXmlDigitalSigProvider xmlDigitalSignatureProviderExt, X509Certificate2 userCertificate,
            SmartCardType smartCardType, Pelneto.Log.ILogger logger)
            : base(messageHub, entIkConventions, agent, entIkAnswerAdapter, xmlDigitalSignatureProviderExt, logger)
        {
            _userCertificate = userCertificate;
            _smartCardType = smartCardType;
            _smartCard = smartCard;
        }

        #endregion


        #region Send Methods            

        //E-NJ.015 Zahtjev za uključivanje u sustav e-Njega u kući
        /// <summary>Zahtjev za uključivanje u sustav e-Njega u kući.</summary>
        public string SendENjegaUKuciZahtjev(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            // Both arguments are checked before any work, so a missing callback fails at once
            // rather than after the message has been sent.
            msg.CheckNotNull(nameof(msg));
            afterSendAction.CheckNotNull(nameof(afterSendAction));

            // Name of the request message type, passed to CheckIfRetryNeeded so retries are
            // reported against it; later it is replaced by the answer type's name.
            string msgType = CezihMessage.HomeHealthCareRequest.ToString();

            ICreateMessageResponse response;

            try
            {
                // The agent turns msg.Xml into a message and returns the id and hash that the rest
                // of the method signs and sends.
                response = MyHCAgent.CreateHomeHealthCareRequestMessage(msg.Xml);
            }
            catch (Exception exc)
            {
                SendCezihMsgSenderException(msg, exc);
                return string.Empty; // only happens if validation of XML against schema fails
            }

            X509Certificate2 userCert;
            // The certificate is read on each call, so a card change between sends is picked up;
            // the same certificate signs the hash and is passed with the send.
            userCert = _smartCardType != SmartCardType.None ? _smartCard.GetX509Certificate2(false) : _userCertificate;

            string signedMessageHash;

            try
            {
                // Only the hash returned by the agent is signed, not the whole XML, and the signed
                // value is reused unchanged for every retry.
                signedMessageHash = MyXmlDigitalSignatureProviderExt.SignHash(response.MessageHash, userCert);
            }
            catch (Exception exc)
            {
                SendCezihMsgSenderException(msg, exc);
                return string.Empty;
            }

            IEndSendRequest sendResult = null;
            // sendResult starts null so that the check after the loop can tell whether any attempt
            // returned a result.
            int retriesLeft = MaxRetriesOnSignatureError;

            do
            {
                try
                {
                    //ent-ik 5.5.4
                    sendResult = (IEndSendRequest)MyHCAgent.SendMessage(response.MessageId, signedMessageHash, userCert);

                    // A result with no signature error found by HasSigNV ends the loop; otherwise
                    // the attempt falls through to the retry count.
                    if (!HasSigNV(sendResult.ErrorDetails, msg.ServerId))
                        break; // sve je ok            
                }
                catch (ObjectDisposedException exc)
                {
                    // A disposed channel cannot carry another attempt, so the method stops right
                    // after reporting.
                    SendCezihMsgSenderException(msg, exc);
                    return string.Empty; // no need to retry if channel is disposed
                }
                catch (Exception exc)
                {
                    SendCezihMsgSenderException(msg, exc);

                    // Other exceptions are reported on each attempt; only secure channel failures
                    // stop the loop, and the rest fall through to the retry count.
                    if (exc.IsSecureChannelException())
                        return string.Empty; // no need to retry  
                }

                // CheckIfRetryNeeded returns the new count of attempts left. The loop repeats
                // while that count is above zero, so reaching zero ends sending with whatever
                // sendResult the last returning call left.
                retriesLeft = CheckIfRetryNeeded(retriesLeft, msgType, msg.ServerId);
            } while (retriesLeft > 0);

            if (sendResult == null)
                return string.Empty; // only happens if there are errors with signature validation

            // The answer type replaces the request type in msgType, so the answer helper and any
            // error report use the answer's name.
            CezihAnswer msgAnswerType = CezihAnswer.HomeHealthCareRequestAnswer;
            msgType = msgAnswerType.ToString();

            try
            {
                // The callback gets the request id before EndRequestHelper runs, so the caller can
                // record the id before the answer is handled; an exception from either is reported
                // and yields an empty string.
                afterSendAction(sendResult.RequestId);
                EndRequestHelper(sendResult, (int)msgAnswerType, msgType, sendResult.RequestId, msg);

                return sendResult.RequestId;
            }
            catch (Exception exc)
            {
                SendCezihMsgSenderException(msg, exc);
                return string.Empty;
            }
        }

        //E-NJ.011 Dohvat liste osoba u sustavu e-Njega u kući.
        public string SendENjegaUKuciDohvat(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            // Same create, sign and send steps as the request method, but the agent result is cast
            // to the retrieve result type and all answer handling is left to
            // OdgovorNaENjegaUKuciDohvat.
            msg.CheckNotNull(nameof(msg));
            afterSendAction.CheckNotNull(nameof(afterSendAction));

            string msgType = CezihMessage.HomeHealthCareRetrieve.ToString();

            ICreateMessageResponse response;

            try
            {
                response = MyHCAgent.CreateHomeHealthCareRetrieveMessage(msg.Xml);
            }
            catch (Exception exc)
            {
                SendCezihMsgSenderException(msg, exc);
                return string.Empty; // only happens if validation of XML against schema fails
            }

            X509Certificate2 userCert;
            userCert = _smartCardType != SmartCardType.None ? _smartCard.GetX509Certificate2(false) : _userCertificate;

            string signedMessageHash;

            try
            {
                signedMessageHash = MyXmlDigitalSignatureProviderExt.SignHash(response.MessageHash, userCert);
            }
            catch (Exception exc)
            {
                SendCezihMsgSenderException(msg, exc);
                return string.Empty;
            }

            IHomeHealthCareRetrieveResult sendResult = null;
            int retriesLeft = MaxRetriesOnSignatureError;

            do
            {
                try
                {
                    //ent-ik 5.5.5
                    sendResult = (IHomeHealthCareRetrieveResult)MyHCAgent.SendMessage(response.MessageId,
                        signedMessageHash, userCert);

                    if (!HasSigNV(sendResult.ErrorDetails, msg.ServerId))
                        break; // sve je ok            
                }
                catch (ObjectDisposedException exc)
                {
                    SendCezihMsgSenderException(msg, exc);
                    return string.Empty; // no need to retry if channel is disposed
                }
                catch (Exception exc)
                {
                    SendCezihMsgSenderException(msg, exc);

                    if (exc.IsSecureChannelException())
                        return string.Empty; // no need to retry  
                }

                retriesLeft = CheckIfRetryNeeded(retriesLeft, msgType, msg.ServerId);
            } while (retriesLeft > 0);

            // sendResult can still be null here when no attempt returned a result;
            // OdgovorNaENjegaUKuciDohvat reports that case and returns an empty string.
            return OdgovorNaENjegaUKuciDohvat(msg, sendResult, afterSendAction);
        }


        //E-NJ.013 Rezervacija šifri e-Njege u kući.
        public string SendENjegaUKuciRezervacija(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            // Follows the same steps as SendENjegaUKuciZahtjev and differs only in the takeover
            // message builder and the takeover answer type.
            msg.CheckNotNull(nameof(msg));
            afterSendAction.CheckNotNull(nameof(afterSendAction));

            string msgType = CezihMessage.HomeHealthCareTakeover.ToString();

            ICreateMessageResponse response;

            try
            {
                response = MyHCAgent.CreateHomeHealthCareTakeoverMessage(msg.Xml);
            }
            catch (Exception exc)
            {
                SendCezihMsgSenderException(msg, exc);
                return string.Empty; // only happens if validation of XML against schema fails
            }

            X509Certificate2 userCert;
            userCert = _smartCardType != SmartCardType.None ? _smartCard.GetX509Certificate2(false) : _userCertificate;

            string signedMessageHash;

            try
            {
                signedMessageHash = MyXmlDigitalSignatureProviderExt.SignHash(response.MessageHash, userCert);
            }
            catch (Exception exc)
            {
                SendCezihMsgSenderException(msg, exc);
                return string.Empty;
            }

            IEndSendRequest sendResult = null;
            int retriesLeft = MaxRetriesOnSignatureError;

            do
            {
                try
                {
                    //ent-ik 5.5.6
                    sendResult = (IEndSendRequest)MyHCAgent.SendMessage(response.MessageId, signedMessageHash, userCert);
                    if (!HasSigNV(sendResult.ErrorDetails, msg.ServerId))
                        break; // sve je ok            
                }
                catch (ObjectDisposedException exc)
                {
                    SendCezihMsgSenderException(msg, exc);
                    return string.Empty; // no need to retry if channel is disposed
                }
                catch (Exception exc)
                {
                    SendCezihMsgSenderException(msg, exc);

                    if (exc.IsSecureChannelException())
                        return string.Empty; // no need to retry  
                }

                retriesLeft = CheckIfRetryNeeded(retriesLeft, msgType, msg.ServerId);
            } while (retriesLeft > 0);

            if (sendResult == null)
                return string.Empty; // only happens if there are errors with signature validation

            // Takeover answers go through EndRequestHelper like request answers, in the same
            // order: callback first, then the helper.
            CezihAnswer msgAnswerType = CezihAnswer.HomeHealthCareTakeoverAnswer;
            msgType = msgAnswerType.ToString();

            try
            {
                afterSendAction(sendResult.RequestId);
                EndRequestHelper(sendResult, (int)msgAnswerType, msgType, sendResult.RequestId, msg);

                return sendResult.RequestId;
            }
            catch (Exception exc)
            {
                SendCezihMsgSenderException(msg, exc);
                return string.Empty;
            }
        }


        //E-NJ.014 Slanje izvršenja usluge e-Njega u kući.
        public string SendENjegaUKuciIzvrsenje(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            // Unlike the other sends, the agent result is a plain string and there is no signature
            // error check; the first call that returns ends the method.
            msg.CheckNotNull(nameof(msg));
            afterSendAction.CheckNotNull(nameof(afterSendAction));

            string msgType = CezihMessage.HomeHealthCareResult.ToString();

            ICreateMessageResponse response;

            try
            {
                response = MyHCAgent.CreateHomeHealthCareResultMessage(msg.Xml);
            }
            catch (Exception exc)
            {
                SendCezihMsgSenderException(msg, exc);
                return string.Empty; // only happens if validation of XML against schema fails
            }

            X509Certificate2 userCert;
            userCert = _smartCardType != SmartCardType.None ? _smartCard.GetX509Certificate2(false) : _userCertificate;

            string signedMessageHash;

            try
            {
                signedMessageHash = MyXmlDigitalSignatureProviderExt.SignHash(response.MessageHash, userCert);
            }
            catch (Exception exc)
            {
                SendCezihMsgSenderException(msg, exc);
                return string.Empty;
            }

            int retriesLeft = MaxRetriesOnSignatureError;

            do
            {
                try
                {
                    //ent-ik 5.5.7
                    string sendResult = (string)MyHCAgent.SendMessage(response.MessageId, signedMessageHash, userCert);
                    // The callback runs inside the try. If it throws, the exception is reported
                    // and counted as a failed attempt, and the message may be sent again while
                    // retries remain.
                    afterSendAction(sendResult);
                    return sendResult;
                }
                catch (ObjectDisposedException exc)
                {
                    SendCezihMsgSenderException(msg, exc);
                    return string.Empty; // no need to retry if channel is disposed
                }
                catch (Exception exc)
                {
                    SendCezihMsgSenderException(msg, exc);

                    if (exc.IsSecureChannelException())
                        return string.Empty; // no need to retry 
                }

                retriesLeft = CheckIfRetryNeeded(retriesLeft, msgType, msg.ServerId);
            } while (retriesLeft > 0);

            // Reached only when the retries run out and no call has returned.
            return string.Empty;
        }

        #endregion

        //E-NJ.011 Slanje poruke odgovora
        private string OdgovorNaENjegaUKuciDohvat(ICezihMessageEntity msg, IHomeHealthCareRetrieveResult result,
            Func<string, bool> afterSendAction)
        {
            // Turns a retrieve result into an answer record and publishes it through
            // SendCezihMsgSenderAnswerReceived; every failure is reported and yields an empty
            // string.
            msg.CheckNotNull(nameof(msg));
            afterSendAction.CheckNotNull(nameof(afterSendAction));

            CezihAnswer eAnswerType = CezihAnswer.HomeHealthCareRetrieveAnswer;
            string answerType = eAnswerType.ToString();

            try
            {
                // A null result means no send attempt produced one; the report includes the
                // request XML so the failed message can be identified.
                if (result == null)
                {
                    SendCezihMsgSenderException(msg,
                        new CytaviaException(answerType + ": result is null for: " + msg.Xml.Value));
                    return string.Empty;
                }

                // An empty or whitespace payload is replaced by an empty element named after the
                // answer type, here "<HomeHealthCareRetrieveAnswer/>", so the published payload is
                // never blank.
                string payload = result.ResultPayload;

                //ovo je blank result http://www.cezih.hr/2014/BlankWS
                if (string.IsNullOrWhiteSpace(result.ResultPayload))
                    payload = "<" + answerType + "/>";

                // Without a request id the answer is reported but not published, and the callback
                // is not called.
                if (string.IsNullOrWhiteSpace(result.RequestId))
                {
                    SendCezihMsgSenderException(msg,
                        new CytaviaException(answerType + ": result.RequestId is empty for: " +
                                          msg.Xml.Value));
                    return string.Empty;
                }

                // The callback sees the request id before the answer is published.
                afterSendAction(result.RequestId);

                string responseId = result.ResponseId;
                // A missing response id is replaced by a new GUID, so the answer record always has
                // one.
                if (string.IsNullOrWhiteSpace(responseId))
                    responseId = Guid.NewGuid().ToString();

                string msgTypeCode = string.Empty;
                string reasonCode = string.Empty;
                string textDetails = string.Empty;

                // Error details are optional; without them the three codes stay empty strings, and
                // with them each code is built by the answer adapter from a copy of the details.
                if (result.ErrorDetails != null)
                {
                    var details = new List<IErrorDetails>(result.ErrorDetails);
                    msgTypeCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(details);
                    reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(details);
                    textDetails = MyEntIkAnswerAdapter.FormatTextDetails(details);
                }

                // The record carries the answer type as an int, the payload, the serialized
                // request list, the ids, the acknowledgement code as text, the formatted error
                // fields, the sender's server id and flags, the sending time and a recipient
                // string built from the recipient fields.
                IAnswerTransferData answerData = new AnswerTransferData((int)eAnswerType, payload,
                    SerializeHomeHealthCareRequestsInfo(result.HomeHealthCareRequestsInfo),
                    result.RequestId, responseId, result.AckCode.ToString(),
                    msgTypeCode, reasonCode, textDetails, string.Empty, msg.ServerId, msg.MessageFlags, 0,
                    result.ResponseSendingTime,
                    MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName,
                        result.RecipientLastName,
                        result.RecipientMedicalInstitutionId)
                );

                SendCezihMsgSenderAnswerReceived(msg, answerData, answerType);

                return result.RequestId;
            }
            catch (Exception exc)
            {
                SendCezihMsgSenderException(msg, exc);
            }

            return string.Empty;
        }

        private string SerializeHomeHealthCareRequestsInfo(IHomeHealthCareRequestsInfo homeHealthCareRequestsInfo)
        {
            // Returns an empty string, not "[]", when the info object or its request array is
            // null; an empty array gives "[]".
            if (homeHealthCareRequestsInfo == null)
                return String.Empty;

            var data = homeHealthCareRequestsInfo.HomeHealthCareRequest;

            if (data == null)
                return String.Empty;

            // One transfer object per request, in the same order as the source array.
            IHomeHealthCareRequestDataTransfer[] dataTransfer = new HomeHealthCareRequestDataTransfer[data.Length];

            for (var i = 0; i < data.Length; i++)
            {
                var hhcr = data[i];
                // Author supplies the provider name, team, role, identifiers, contact and address
                // fields copied into each transfer object.
                IHCProvider ihcProvider = hhcr.Author;

                var messageTypeCode = string.Empty;
                var reasonCode = string.Empty;
                var textDetails = string.Empty;

                // Per-request error details are formatted the same way as the top-level ones in
                // OdgovorNaENjegaUKuciDohvat, and stay empty strings when absent.
                if (hhcr.ErrorDetails != null)
                {
                    var details = new List<IErrorDetails>(hhcr.ErrorDetails);
                    messageTypeCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(details);
                    reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(details);
                    textDetails = MyEntIkAnswerAdapter.FormatTextDetails(details);
                }

                dataTransfer[i] = new HomeHealthCareRequestDataTransfer(hhcr.RequestId, hhcr.ResponseId,
                    hhcr.ResponseSendingTime, hhcr.ResultPayload, hhcr.AckCode.ToString(),
                    messageTypeCode, reasonCode, textDetails, ihcProvider.FirstName, ihcProvider.LastName,
                    ihcProvider.MedicalTeamId, ihcProvider.RoleCode.ToString(), ihcProvider.InstanceIdentifier,
                    ihcProvider.TelecommunicationAddress, ihcProvider.Address.City,
                    ihcProvider.Address.PostalCode,
                    ihcProvider.Address.StreetName, ihcProvider.Address.HouseNumber, ihcProvider.Address.Country);
            }

            // Json.NET writes the array as a JSON array of the transfer objects, which becomes the
            // request list field of the answer record.
            return JsonConvert.SerializeObject(dataTransfer);
        }
    }
}
