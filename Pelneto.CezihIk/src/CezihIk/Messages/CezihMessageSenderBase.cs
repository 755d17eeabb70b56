/*
 * Shared plumbing for the message senders. It takes the HC agent, signer, answer adapter and retry
 * settings from the injected conventions. It publishes answer and exception events on the message
 * hub and logs any failure to publish. It also supplies the signature-error check and the retry
 * counter that the send loops combine. HasSigNV decides whether an attempt needs repeating, and
 * CheckIfRetryNeeded decides whether one more attempt is allowed.
 */
using System;
using System.Collections.Generic;
using Pelneto.CezihSupport;
using Pelneto.Extensions;
using Pelneto.Log;
using CezihContracts;
using CezihContracts.Entity;
using CezihContracts.EntIk;
using CezihContracts.Infrastructure;
using CezihIk.Answers;
using CezihIk.IntegrationComponent;
using com.ericsson.healthcare;
using Easy.MessageHub;

namespace CezihIk.Messages
{
    public class CezihMessageSenderBase
    {
        protected IHCAgent MyHCAgent { get; set; }

        protected IXmlDigitalSigProvider MyXmlDigitalSignatureProviderExt { get; set; }

        /// <summary>
        /// Total number of send attempts allowed when the signature is rejected or a
        /// non-secure-channel exception occurs, including the first attempt.
        /// </summary>
        protected int MaxRetriesOnSignatureError { get; set; }

        /// <summary>
        /// Passed to Thread.Sleep, so the value is in milliseconds.
        /// </summary>
        protected int SleepBetweenRetries { get; set; }

        protected IEntIkAnswerAdapter MyEntIkAnswerAdapter { get; set; }

        protected ILogger Logger { get; }

        protected IMessageHub MyMessageHub { get; }


        /// <summary>
        /// All dependencies must be non-null. The HC agent comes from the agent's InternalHCAgent,
        /// and both retry settings are copied once here.
        /// </summary>
        public CezihMessageSenderBase(
            IMessageHub messageHub,
            IEntIkConventions entIkConventions,
            IEntIkInternals agent,
            IEntIkAnswerAdapter entIkAnswerAdapter,
            IXmlDigitalSigProvider xmlDigitalSignatureProviderExt,
            ILogger logger)
        {
            Preconditions.CheckNotNull(messageHub, nameof(messageHub));
            Preconditions.CheckNotNull(entIkConventions, nameof(entIkConventions));
            Preconditions.CheckNotNull(agent, nameof(agent));
            Preconditions.CheckNotNull(entIkAnswerAdapter, nameof(entIkAnswerAdapter));
            Preconditions.CheckNotNull(xmlDigitalSignatureProviderExt, nameof(xmlDigitalSignatureProviderExt));
            Preconditions.CheckNotNull(logger, nameof(logger));

            MyMessageHub = messageHub;
            Logger = logger;
            MyHCAgent = agent.InternalHCAgent;
            MyEntIkAnswerAdapter = entIkAnswerAdapter;
            MaxRetriesOnSignatureError = entIkConventions.MaxRetriesOnSignatureError;
            SleepBetweenRetries = entIkConventions.SleepAfterSignatureError;
            MyXmlDigitalSignatureProviderExt = xmlDigitalSignatureProviderExt;
        }

        /// <summary>
        /// Publishing errors are logged with the ServerId and not rethrown, so a failing subscriber
        /// cannot turn a successful send into a failure.
        /// </summary>
        protected void SendCezihMsgSenderAnswerReceived(ICezihMessageEntity msg, IAnswerTransferData answer,
            string answerType)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));

            try
            {
                MyMessageHub.Publish<CezihMsgSenderAnswerReceived>(
                    new CezihMsgSenderAnswerReceived(msg, answer, answerType));
            }
            catch (Exception e)
            {
                Logger.LogException("ServerId=" + msg.ServerId, e);
            }
        }

        /// <summary>
        /// A failure to publish the exception event is only logged, so senders can call this inside
        /// their own catch blocks without risk of a new throw.
        /// </summary>
        protected void SendCezihMsgSenderException(ICezihMessageEntity msg, Exception e)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));

            try
            {
                MyMessageHub.Publish<CezihMsgSenderException>(new CezihMsgSenderException(msg, e));
            }
            catch (Exception ex)
            {
                Logger.LogException("ServerId=" + msg.ServerId, ex);
            }
        }

        /// <summary>
        /// Returns true at the first INVALID_APPLICATION_SIGNATURE error and logs that error. Other
        /// errors before it are logged at debug level. Errors after the match are not examined, and
        /// null details give false.
        /// </summary>
        protected bool HasSigNV(IErrorDetails[] errorDetails, string serverId)
        {
            if (errorDetails != null)
                foreach (IErrorDetails error in errorDetails)
                    if (error.ReasonCode == ReasonCode.INVALID_APPLICATION_SIGNATURE)
                    {
                        string method = nameof(CezihMessageSenderBase) + "." + nameof(HasSigNV);
                        Logger.LogError(
                            $"{method} ServerId={serverId} ReasonCode={error.ReasonCode} MessageTypeCode='{error.MessageTypeCode}' Text='{error.Text}' TextDetails='{error.TextDetails}'");
                        return true;
                    }
                    else
                    {
                        Logger.LogDebug2(
                            $"{nameof(HasSigNV)} serverId={serverId} {error.Text} ({error.ReasonCode})");
                    }

            return false;
        }

        /// <summary>
        /// Builds an answer-received event for a plain send response. Its payload is an empty
        /// element named after the answer type.
        /// </summary>
        protected void EndRequestHelper(IEndSendRequest response, int answerType, string responseMessage, string ikMsgId,
            ICezihMessageEntity msg)
        {
            Preconditions.CheckNotNull(response, nameof(response));
            Preconditions.CheckNotNull(msg, nameof(msg));

            string textDetails;
            string messageType;
            string reasonCode;

            // Formatted error details take precedence. Otherwise the response's own
            // MessageTypeCode, ReasonCode and Text are used.
            if (response.ErrorDetails != null)
            {
                var errors = new List<IErrorDetails>(response.ErrorDetails);
                messageType = MyEntIkAnswerAdapter.FormatMessageTypeCode(errors);
                reasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errors);
                textDetails = MyEntIkAnswerAdapter.FormatTextDetails(errors);
            }
            else
            {
                messageType = response.MessageTypeCode.ToString();
                reasonCode = response.ReasonCode.ToString();
                textDetails = response.Text;
            }

            var otpId = response.ResponseId;
            // A blank ResponseId becomes a new GUID.
            if (string.IsNullOrWhiteSpace(otpId)) otpId = Guid.NewGuid().ToString();
            // Response TextDetails is appended in brackets. For example, text "A" with details "B"
            // gives "A [B]". If the text is blank, the details are used alone.
            if (!string.IsNullOrWhiteSpace(response.TextDetails))
            {
                if (string.IsNullOrWhiteSpace(textDetails))
                    textDetails = response.TextDetails;
                else
                    textDetails = textDetails + " [" + response.TextDetails + "]";
            }

            var ans = new AnswerTransferData(
                answerType,
                "<" + responseMessage + "/>",
                string.Empty, // response pali od E-TK sustava
                ikMsgId,
                otpId,
                response.AckCode.ToString(),
                messageType,
                reasonCode,
                textDetails,
                string.Empty, //jer na obicne poruke nema error details code
                msg.ServerId,
                msg.MessageFlags
            );

            SendCezihMsgSenderAnswerReceived(msg, ans, responseMessage);
        }

        /// <summary>
        /// Decrements the counter and returns it. Above zero, it sleeps on the calling thread and
        /// logs a retry. At zero or below, it logs that it is giving up. Starting from 2, it
        /// returns 1 after sleeping, and on the next call 0 with the give-up log.
        /// </summary>
        protected int CheckIfRetryNeeded(int retry, string messageType, string serverId)
        {
            if (--retry > 0)
            {
                System.Threading.Thread.Sleep(SleepBetweenRetries);
                Logger.LogInfo($"Retry messageType={messageType} serverId={serverId} (retry={retry})");
            }
            else
            {
                Logger.LogError("Giving up. messageType=" + messageType + " serverId=" + serverId +
                                ". Max retries reached.");
            }

            return retry;
        }
    }
}
