/*
 * Sends outgoing message entities through the agent inherited from CezihMessageSenderBase, one
 * public method per message kind, and returns the request id as a string. An empty string means
 * failure. Each method runs its agent call inside a do-while loop that starts at
 * MaxRetriesOnSignatureError and takes its next count from CheckIfRetryNeeded. Errors are reported
 * through SendCezihMsgSenderException; an ObjectDisposedException or a secure-channel exception
 * ends the send at once. Once an id is obtained it is passed to afterSendAction. Sends that return
 * acknowledgement objects finish in the private *AcceptAcknowledge helpers, and takeover/retrieve
 * sends finish in _cezihAnswerHelper.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Pelneto.CezihSupport;
using CezihContracts;
using CezihContracts.Entity;
using CezihContracts.EntIk;
using CezihContracts.Metadata;
using CezihIk.IntegrationComponent;
using CezihIk.Answers;
using Pelneto.Extensions;
using Pelneto.Log;
using Pelneto.Util;
using Easy.MessageHub;
using com.ericsson.healthcare;

namespace CezihIk.Messages
{
    /// <summary>
    /// Adds the NMW-specific send methods on top of the shared plumbing in CezihMessageSenderBase
    /// (agent, retry count, error reporting, EndRequestHelper). Instances keep no per-call state,
    /// so every send works only with its own arguments and the two readonly fields.
    /// </summary>
    public class CezihMessageSenderNMW : CezihMessageSenderBase, ICezihTraditionalMessageSender
    {
        /// <summary>
        /// Turns the results of the takeover/retrieve requests (SKZZ/BOL referrals and HRV
        /// prescriptions) into the string the caller gets back; it also receives afterSendAction
        /// and so decides when that callback runs for those sends.
        /// </summary>
        private readonly ICezihAnswerHelperNMW _cezihAnswerHelper;
        /// <summary>
        /// Fallback medical activity. Every method that takes a medicalActivity argument swaps in
        /// this value when the argument is null, empty or whitespace.
        /// </summary>
        private readonly string _medicalActivity;
        
        /// <summary>
        /// Passes every dependency except the medical activity and the answer helper straight to
        /// the base class; these two are kept here for the NMW methods.
        /// </summary>
        public CezihMessageSenderNMW(IMessageHub messageHub, IEntIkConventions entIkConventions, IEntIkInternals agent, string medicalActivity, ICezihAnswerHelperNMW cezihAnswerHelper, IEntIkAnswerAdapter entIkAnswerAdapter, IXmlDigitalSigProvider xmlDigitalSignatureProviderExt, ILogger logger) : base(messageHub, entIkConventions, agent, entIkAnswerAdapter, xmlDigitalSignatureProviderExt, logger)
        {
            _medicalActivity = medicalActivity;
            _cezihAnswerHelper = cezihAnswerHelper;
        }

        #region Specific 2.7 methods

        /// <summary>
        /// Passes the agent call as a lambda so SendSimpleMessage can run it again on every retry.
        /// The CezihMessage name is the key the retry check uses.
        /// </summary>
        public string SendUputnicaLijecnickomPovjerenstvu(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            return SendSimpleMessage(() => MyHCAgent.SendRefferalToMedicalCommitteeReport_NMW(msg.Xml),
                CezihMessage.LijecnickoPovjerenstvo.ToString(), msg, afterSendAction);
        }

        public string SendPrijavaMaligneNeoplazme(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity)
        {
            // A blank argument falls back to the constructor value. The lambda below captures the
            // local after this reassignment, so every attempt sends the same activity.
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }
            return SendSimpleMessage(() => MyHCAgent.SendMalignousIllnessReport_NMW(msg.Xml, medicalActivity),
                CezihMessage.TumorPrijava.ToString(), msg, afterSendAction);
        }

        /// <summary>
        /// The patient's personal id is required; name and lastName are passed on as given, even if
        /// blank.
        /// </summary>
        public string SendRacun(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string name, string lastName, string personId)
        {
            // Exits before anything is sent. The caller gets an empty string, and the error goes
            // out through SendCezihMsgSenderException, not as a thrown exception.
            if (string.IsNullOrWhiteSpace(personId))
            {
                SendCezihMsgSenderException(msg, new CytaviaException("Nije naveden /Racun/Pacijent/IdentifikacijskiBroj"));
                return string.Empty;
            }
            // Built once, outside the retry lambda, so every attempt sends the same guardian
            // object.
            IGuardian guardian = new EntIkGuardian(name, lastName, personId);
            
            // The second argument of SendInvoice_NMW is always null here; only the document and
            // the guardian vary.
            return SendSimpleMessage(() => MyHCAgent.SendInvoice_NMW(msg.Xml, null, guardian),
                CezihMessage.Racun.ToString(), msg, afterSendAction);
        }

        /// <summary>
        /// Same single-call pattern as the other SendSimpleMessage wrappers; only the agent method
        /// and the message key differ.
        /// </summary>
        public string SendPrijedlogZaProvodjenjeNjegeUKuci(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            return SendSimpleMessage(() => MyHCAgent.SendPatientCareProvisionReport_NMW(msg.Xml),
                CezihMessage.PrijedlogNjegeUKuci.ToString(), msg, afterSendAction);
        }

        /// <summary>
        /// Delegates to SendSimpleMessage with the SkraceniPompidou key; the document is sent
        /// unchanged.
        /// </summary>
        public string SendSkraceniPompidouObrazac(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            return SendSimpleMessage(() => MyHCAgent.SendPompidouReport_NMW(msg.Xml),
                CezihMessage.SkraceniPompidou.ToString(), msg, afterSendAction);
        }

        /// <summary>
        /// Delegates to SendSimpleMessage with the OzljedaPrijava key.
        /// </summary>
        public string SendPrijavaOzljedeBolesti(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            return SendSimpleMessage(() => MyHCAgent.SendInjuryAndIllnessReport_NMW(msg.Xml),
                CezihMessage.OzljedaPrijava.ToString(), msg, afterSendAction);
        }

        public string SendPrijavaNepozeljnihPojavaPriImunizaciji(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            // Read once before any attempt, so every retry reuses this value even if the provider
            // data changes in between.
            var telephoneNumber = MyHCAgent.HCProvider.TelecommunicationAddress; // za sada se punjenje vadi iz konekcije za isti CZZ
            return SendSimpleMessage(() => MyHCAgent.SendUnwantedImmunizationSideEffectsReport_NMW(msg.Xml, telephoneNumber),
                CezihMessage.NezeljenePojave.ToString(), msg, afterSendAction);
        }

        /// <summary>
        /// Delegates to SendSimpleMessage with the ZaraznaBolestPrijava key.
        /// </summary>
        public string SendPrijavaZarazneBolesti(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            return SendSimpleMessage(() => MyHCAgent.SendSeriousInfectionEventReport_NMW(msg.Xml),
                CezihMessage.ZaraznaBolestPrijava.ToString(), msg, afterSendAction);
        }
        
        /// <summary>
        /// Storno goes through the same retry and reporting path as the reports above.
        /// </summary>
        public string SendStorno(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            return SendSimpleMessage(() => MyHCAgent.SendStornoMessage_NMW(msg.Xml),
                CezihMessage.Storno.ToString(), msg, afterSendAction);
        }

        /// <summary>
        /// Shared retry loop for sends whose agent call returns the request id directly. It
        /// succeeds only when f returns and afterSendAction runs without throwing. The bool
        /// returned by afterSendAction is ignored. If afterSendAction throws, the exception is
        /// reported and the loop may call f again, so a message can be sent more than once. When
        /// retries run out, ret holds the value from the last f that returned, or stays empty if
        /// none did.
        /// </summary>
        private string SendSimpleMessage(Func<string> f, string messageType, ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            // Both checks run before any network call, so a null msg or callback fails before
            // anything is sent.
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Starting value returned when every attempt throws before f returns.
            string ret = string.Empty;

            // CEZIH zna vratiti da je potpis nevažeći iako traje procedura zamjene certifikata, pa se to pokuša ponoviti 
            var maxRetries = MaxRetriesOnSignatureError;
            // A do-while, so there is always at least one attempt, even when
            // MaxRetriesOnSignatureError is zero or negative.
            do
            {
                try
                {
                    // f is evaluated fresh on each pass, which re-invokes the agent method
                    // captured by the lambda.
                    ret = f();
                    afterSendAction(ret);
                    // Reached only when both the send and the callback completed; this is the only
                    // exit from the loop that skips CheckIfRetryNeeded.
                    break;
                }
                catch (ObjectDisposedException ex)
                {
                    // A disposed agent or connection is treated as final: it is reported and no
                    // retry is tried. This catch must come before the general Exception catch, or
                    // C# rejects it as unreachable.
                    SendCezihMsgSenderException(msg, ex);
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    // Secure-channel failures also stop at once. Every other exception, already
                    // reported above, falls through to the retry check.
                    if (ExceptionHelper.IsSecureChannelException(ex))
                        return string.Empty;
                }
                
                // The returned count replaces the local counter, and the loop goes on only while
                // it stays above zero. Example: if the call returns 0, the loop ends after this
                // attempt.
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);
            
            // Reached only after the retries run out; ret may be empty or hold a response that did
            // not pass afterSendAction.
            return ret;
        }
        
        /// <summary>
        /// Prescription send that gets an acknowledgement object instead of a plain id. The loop
        /// stops on a positive response. The last result, good or bad, is then validated and
        /// recorded by SendPrescriptionHRVAcceptAcknowledge.
        /// </summary>
        public string SendReceptHRV(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity, string overseerType = null, string overseerId = null, string receivingPharmacistId = null, string receivingPharmacyId = null)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Key for CheckIfRetryNeeded; here it comes from a fixed enum value, not from
            // msg.MessageType.
            var messageType = CezihMessage.HrvRecepti.ToString();

            // PAT is the default whenever no usable overseer pair is supplied.
            OverseerType overseerTypeValue = OverseerType.PAT;
            // The overseer is used only when both type and id are non-blank. Example: type "proxy"
            // and id "123" parse case-insensitively to the enum member and keep the id, while type
            // "abc" falls back to PAT with a null id.
            if (!string.IsNullOrWhiteSpace(overseerType) && !string.IsNullOrWhiteSpace(overseerId))
            {
                var parsingSucceeded = Enum.TryParse(overseerType, true, out overseerTypeValue); // PAT or PROXY
                if (!parsingSucceeded)
                {
                    // TryParse sets the out value to its default on failure, so PAT is assigned
                    // again explicitly to keep the fallback fixed.
                    overseerTypeValue = OverseerType.PAT;
                    overseerId = null;
                }
                    
            }
            else
                overseerId = null;

            // dok se ne testira, ne šaljemo koji je sad farmaceut i ljekarna tko je to zaprimio
            receivingPharmacistId = null;
            // Whatever the caller passed for the receiving pharmacist and pharmacy is discarded,
            // so the agent always gets null for both.
            receivingPharmacyId = null;

            // Blank activity falls back to the constructor value before the loop, so every attempt
            // uses the same one.
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }
            
            // Read once; every attempt sends the same document object.
            var document = msg.Xml;
            // Stays null if every attempt throws before the agent returns; the acknowledgement
            // helper then reports the null result.
            IPrescriptionHRVAcceptAcknowledge result = null;

            // CEZIH zna vratiti da je potpis nevažeći iako traje procedura zamjene certifikata, pa se to pokuša ponoviti 
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                // Treba ponoviti pozivanjem ove metode i TriedMessages će prepoznati da se osvježila identifikacija za slanje poruka
                try
                {
                    // Errors can come back inside the result as ThrownException as well as being
                    // thrown; the two paths below handle each.
                    result = MyHCAgent.SendPrescriptionHRV_NMW(document, overseerTypeValue, overseerId, receivingPharmacistId, receivingPharmacyId, medicalActivity);

                    // A returned exception is reported and, unless it is a secure-channel failure,
                    // leads to the retry check just like a thrown one.
                    if (result.ThrownException != null)
                    {
                        SendCezihMsgSenderException(msg, result.ThrownException);
                        if (ExceptionHelper.IsSecureChannelException(result.ThrownException))
                            return string.Empty;
                    }
                    else if (result.Response != null && result.Response.ReasonCode != ReasonCode.NOT_OK)
                    {
                        // Success means no returned exception, a non-null Response and a
                        // ReasonCode other than NOT_OK. A NOT_OK or missing response is not
                        // reported here; it only triggers the retry check.
                        break;
                    }
                }
                catch (ObjectDisposedException ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    if (ExceptionHelper.IsSecureChannelException(ex))
                        return string.Empty;
                }
                
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);

            // Runs however the loop ended, including after retries ran out with a failed result.
            // The helper checks that result again and decides the final return value.
            return SendPrescriptionHRVAcceptAcknowledge(msg, result, afterSendAction);
        }

        /// <summary>
        /// Same flow as SendReceptHRV for the PZZ2 referral, minus the pharmacist fields. The final
        /// result goes to SendPZZReferral2AcceptAcknowledge.
        /// </summary>
        public string SendUputnicaULabPZZ2(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity, string overseerType = null, string overseerId = null)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            var messageType = CezihMessage.UputnicaULabPZZ.ToString();
            
            // The overseer pair is resolved as in SendReceptHRV: both values must be non-blank and
            // the type must parse, otherwise PAT with a null id.
            OverseerType overseerTypeValue = OverseerType.PAT;
            if (!string.IsNullOrWhiteSpace(overseerType) && !string.IsNullOrWhiteSpace(overseerId))
            {
                var parsingSucceeded = Enum.TryParse(overseerType, true, out overseerTypeValue); // PAT or PROXY
                if (!parsingSucceeded)
                {
                    overseerTypeValue = OverseerType.PAT;
                    overseerId = null;
                }
            }
            else
                overseerId = null;

            // The fallback is applied before the loop, so all attempts share one activity value.
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }
            
            var document = msg.Xml;
            // Null until the agent returns; the helper reports it if it is still null after the
            // loop.
            IPZZReferral2AcceptAcknowledge result = null;

            // CEZIH zna vratiti da je potpis nevažeći iako traje procedura zamjene certifikata, pa se to pokuša ponoviti 
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                try
                {
                    // The same document, overseer and activity are sent on every attempt.
                    result = MyHCAgent.SendPZZReferral2_NMW(document, overseerTypeValue, overseerId , medicalActivity);

                    // A returned exception is reported here and is reported again by the
                    // acknowledgement helper if this result ends up being the last one.
                    if (result.ThrownException != null)
                    {
                        SendCezihMsgSenderException(msg, result.ThrownException);
                        if (ExceptionHelper.IsSecureChannelException(result.ThrownException))
                            return string.Empty;
                    }
                    else if (result.Response != null && result.Response.ReasonCode != ReasonCode.NOT_OK)
                    {
                        // Leaves the loop only on a non-null Response whose ReasonCode is not
                        // NOT_OK.
                        break;
                    }
                }
                catch (ObjectDisposedException ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    if (ExceptionHelper.IsSecureChannelException(ex))
                        return string.Empty;
                }

                // Counter update shared with the other loops; keyed by the UputnicaULabPZZ name.
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);

            // Validates the last result, calls afterSendAction with its RequestId and records the
            // response through EndRequestHelper.
            return SendPZZReferral2AcceptAcknowledge(msg, result, afterSendAction);
        }
        //not a referral
        public string SendUzorciZaUputnicaULabPZZ(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity)
        {
            // Sends sample information for a PZZ2 referral. It reuses the PZZ2 acknowledgement
            // type, but its final result goes to a separate helper that records it under a
            // different answer kind.
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Key for CheckIfRetryNeeded, taken from a fixed enum value.
            var messageType = CezihMessage.PZZUzorci.ToString();

            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }
            
            var document = msg.Xml;
            // Shares the IPZZReferral2AcceptAcknowledge type with the referral send above.
            IPZZReferral2AcceptAcknowledge result = null;

            // CEZIH zna vratiti da je potpis nevažeći iako traje procedura zamjene certifikata, pa se to pokuša ponoviti 
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                //Metoda poziva davatelja usluget (opcionalno)
                try
                {
                    // No overseer parameters here; only the document and the activity reach the
                    // agent.
                    result = MyHCAgent.SendPZZReferral2SampleInformation_NMW(document, medicalActivity);

                    if (result.ThrownException != null)
                    {
                        SendCezihMsgSenderException(msg, result.ThrownException);
                        if (ExceptionHelper.IsSecureChannelException(result.ThrownException))
                            return string.Empty;
                    }
                    else if (result.Response != null && result.Response.ReasonCode != ReasonCode.NOT_OK)
                    {
                        // Same success rule as the referral sends: no returned exception, non-null
                        // Response, ReasonCode not NOT_OK.
                        break;
                    }
                        
                }
                catch (ObjectDisposedException ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    if (ExceptionHelper.IsSecureChannelException(ex))
                        return string.Empty;
                }
                
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);

            // Final validation and recording happen under the OdgovorNaUzorkeZaUputnicaULabPZZ
            // answer kind.
            return SendPZZReferral2SampleInformationAcceptAcknowledge(msg, result, afterSendAction);
        }
        

        /// <summary>
        /// Takeover request whose result carries ErrorDetails instead of a ReasonCode. The loop
        /// retries only while HasSigNV reports a match for this server. Interpreting the result and
        /// calling afterSendAction are left to _cezihAnswerHelper.
        /// </summary>
        public string SendZahtjevZaPreuzimanjeSKZZIBOLUputnica2(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Key for CheckIfRetryNeeded, taken from a fixed enum value.
            var messageType = CezihMessage.PreuzmiSkzziBolu.ToString();

            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }
            // Read once and reused by every attempt.
            var document = msg.Xml;
            // Stays null if every attempt throws; the answer helper receives it either way.
            ITakeoverSKZZAndHOSReferral2Result_NMW result = null;
            
            // CEZIH zna vratiti da je potpis nevažeći iako traje procedura zamjene certifikata, pa se to pokuša ponoviti 
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                //Metoda poziva davatelja usluget (opcionalno)
                try
                {
                    // Unlike the acknowledgement sends, a returned exception is not examined here;
                    // only ErrorDetails decide whether to retry.
                    result = MyHCAgent.SendTakeoverSKZZAndHOSReferral2_NMW(document, medicalActivity);
                    // msg.ServerId is passed along, so the check is tied to the server the message
                    // belongs to.
                    if (!HasSigNV(result.ErrorDetails, msg.ServerId))
                        break; // novi pokušaj samo ako je pogreška SigNV
                }
                catch (ObjectDisposedException ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    if (ExceptionHelper.IsSecureChannelException(ex))
                        return string.Empty;
                }
                
                // Reached after a HasSigNV match or after a non-fatal exception.
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);

            // The helper gets the last result, possibly null, together with the callback and
            // produces the return value.
            return _cezihAnswerHelper.OdgovorNaZahtjevZaPreuzimanjeSKZZIBOLUputnica2NMW(msg, result, afterSendAction);
        }
        
        /// <summary>
        /// Retrieve request with the same HasSigNV-driven loop as the takeover above. It takes no
        /// medical activity; the document is the only payload.
        /// </summary>
        public string SendZahtjevZaSKZZIBOLUputnica2(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Key for CheckIfRetryNeeded, taken from a fixed enum value.
            var messageType = CezihMessage.ObavijestiOSkzziBolu.ToString();
            
            var document = msg.Xml;
            // Null if no attempt returned; passed to the answer helper as is.
            IRetrieveSKZZAndHOSReferral2RequestResult_NMW result = null;

            // CEZIH zna vratiti da je potpis nevažeći iako traje procedura zamjene certifikata, pa se to pokuša ponoviti 
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                //Metoda poziva davatelja usluget (opcionalno)
                try
                {
                    // Only the document is sent; no activity or overseer data.
                    result = MyHCAgent.SendRetrieveSKZZAndHOSReferral2_NMW(document);

                    // Any result without a HasSigNV match ends the loop, including results with
                    // other errors.
                    if (!HasSigNV(result.ErrorDetails, msg.ServerId))
                        break; // novi pokušaj samo ako je pogreška SigNV
                    
                }
                catch (ObjectDisposedException ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    if (ExceptionHelper.IsSecureChannelException(ex))
                        return string.Empty;
                }
                
                // Reached after a HasSigNV match or after a non-fatal exception.
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);

            // Return value and callback handling are decided by the answer helper.
            return _cezihAnswerHelper.OdgovorNaZahtjevZaSKZZIBOLUputnica2NMW(msg, result, afterSendAction);
        }

        /// <summary>
        /// Sick-leave report whose agent call returns the request id directly. A non-blank id is
        /// success, and the method returns as soon as afterSendAction has run; the callback's bool
        /// is ignored.
        /// </summary>
        public string SendIzvjesceOBolovanju(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity, string overseerType = null, string overseerId = null)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Unlike the fixed keys above, the retry key here comes from the message's own type.
            var messageType = msg.MessageType.ToString();
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }
            
            // PAT is used unless a type and an id are both given and the type parses.
            OverseerType overseerTypeValue = OverseerType.PAT;
            // This method has no else branch, so an overseer id given without a type is passed to
            // the agent with PAT.
            if (!string.IsNullOrWhiteSpace(overseerType) && !string.IsNullOrWhiteSpace(overseerId))
            {
                // Case-insensitive parse; a failed parse resets to PAT and drops the id.
                var parsingSucceeded = Enum.TryParse(overseerType, true, out overseerTypeValue); // PAT or PROXY
                if (!parsingSucceeded)
                {
                    overseerTypeValue = OverseerType.PAT;
                    overseerId = null;
                }
            }
            
            //Izvjesce o bolovanju se ne potpisuje, pa je za odrzavanje liste poslanih poruka
            //pitanje je li relevntno radi li se dolje o retryiu ili kakvim greskama, sempre
            //se samo salje message id ovims lucaji.
            var maxRetries = MaxRetriesOnSignatureError;
            // Same loop bound as the signed sends, though the retry decision is left entirely to
            // CheckIfRetryNeeded.
            do
            {
                //Metoda poziva davatelja usluget (opcionalno)
                try
                {
                    // Every attempt sends the same document, overseer and activity.
                    var requestId = MyHCAgent.SendSickleaveReport_NMW(msg.Xml, overseerTypeValue, overseerId, medicalActivity);
                    // A blank id is not reported as an error; it just moves on to the retry check.
                    if (!string.IsNullOrWhiteSpace(requestId))
                    {
                        // If the callback throws, the general catch reports the exception and the
                        // report may be sent again on the next pass.
                        afterSendAction(requestId); 
                        return requestId;
                    }
                }
                catch (ObjectDisposedException ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    return string.Empty;

                }
                catch (Exception ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    if (ExceptionHelper.IsSecureChannelException(ex))
                        return string.Empty;
                }
                
                // Reached on a blank id or a non-fatal exception.
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);
            
            // Returned when retries run out without a non-blank id.
            return string.Empty;
        }
        
        /// <summary>
        /// Same id-returning pattern as the sick-leave report, with no overseer; only the agent
        /// method differs.
        /// </summary>
        public string SendIzvjesceOPosjetuGP(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Retry key comes from msg.MessageType.
            var messageType = msg.MessageType.ToString();
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }
            
            //Izvjesce o posjetu GP se ne potpisuje, pa je za odrzavanje liste poslanih poruka
            //pitanje je li relevantno radi li se dolje o retryiu ili kakvim greskama, sempre
            //se samo salje message id ovim slucajem.
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                //Metoda poziva davatelja usluget (opcionalno)
                try
                {
                    // Only the document and the activity are sent.
                    var requestId = MyHCAgent.SendGPInsuranceCompanyEncounterReport_NMW(msg.Xml, medicalActivity);
                    // A blank id gets no error report and leads to the retry check.
                    if (!string.IsNullOrWhiteSpace(requestId))
                    {
                        afterSendAction(requestId);
                        return requestId;
                    }

                }
                catch (ObjectDisposedException ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    return string.Empty;

                }
                catch (Exception ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    if (ExceptionHelper.IsSecureChannelException(ex))
                        return string.Empty;
                }
                
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);
            
            // Reached only when retries run out without an id.
            return string.Empty;
        }
        
        /// <summary>
        /// Id-returning pattern without a try/catch, so any exception from the agent or from
        /// afterSendAction goes to the caller instead of being reported here.
        /// </summary>
        public string SendIzvjesceOPosjetuGinekologu(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));
            
            // Retry key comes from msg.MessageType.
            var messageType = msg.MessageType.ToString();
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }
            
            //Izvjesce o posjetu Ginekologu se ne potpisuje, pa je za odrzavanje liste poslanih poruka
            //pitanje je li relevntno radi li se dolje o retryiu ili kakvim greskama, sempre
            //se samo salje message id ovims lucaji.
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                //Metoda poziva davatelja usluget (opcionalno)
                var requestId = MyHCAgent.SendGynecologistInsuranceCompanyEncounterReport_NMW(msg.Xml, medicalActivity);
                // Only a non-blank id counts as success; a blank one moves on to the retry check.
                if (!string.IsNullOrWhiteSpace(requestId))
                {
                    // The callback runs before the return; its bool result is not checked.
                    afterSendAction(requestId);
                    return requestId;
                }
                
                // Reached only on a blank id, since exceptions leave the method directly.
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);
            
            return string.Empty;
        }
        
        
        /// <summary>
        /// Same uncaught id-returning loop as the gynecologist report, calling the dentist agent
        /// method.
        /// </summary>
        public string SendIzvjesceOPosjetuStomatologu(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Retry key comes from msg.MessageType.
            var messageType = msg.MessageType.ToString();
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }
            
            //Izvjesce o posjetu stomatologu se ne potpisuje, pa je za odrzavanje liste poslanih poruka
            //pitanje je l relevantno radi li se dolje o retryiu ili kakvim greskama, sempre
            //se samo salje message id ovims lucaji.
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                //Metoda poziva davatelja usluget (opcionalno)
                var requestId = MyHCAgent.SendDentistInsuranceCompanyEncounterReport_NMW(msg.Xml, medicalActivity);
                // A non-blank id ends the method right after the callback.
                if (!string.IsNullOrWhiteSpace(requestId))
                {
                    afterSendAction(requestId);
                    return requestId;
                }
                
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);
            
            return string.Empty;
        }
        
        /// <summary>
        /// Same uncaught id-returning loop, calling the pediatrician agent method.
        /// </summary>
        public string SendIzvjesceOPosjetuPedijatru(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            var messageType = msg.MessageType.ToString();
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }
            
            //Izvjesce o posjetu pedijatru se ne potpisuje, pa je za odrzavanje liste poslanih poruka
            //pitanje je li relevntno radi li se dolje o retryiu ili kakvim greskama, sempre
            //se samo salje message id ovims lucaji.
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                //Metoda poziva davatelja usluget (opcionalno)
                var requestId = MyHCAgent.SendPediatricianInsuranceCompanyEncounterReport_NMW(msg.Xml, medicalActivity);
                // A blank id is retried according to CheckIfRetryNeeded; a non-blank one is
                // returned after the callback.
                if (!string.IsNullOrWhiteSpace(requestId))
                {
                    afterSendAction(requestId);
                    return requestId;
                }
                
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);
            
            return string.Empty;
        }
        
        /// <summary>
        /// Sends a response to an SKZZ/BOL referral to a named recipient. The first and last name
        /// default to empty strings, and the agent receives them before the organization id, in a
        /// different order from this parameter list. There is no try/catch, so exceptions go to the
        /// caller.
        /// </summary>
        public string SendOdgovorNaSKZZIBOLUputnica2(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity, 
            string recipientId, string recipientOrganizationId, string recipientFirstName = "", string recipientLastName = "")
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Retry key comes from msg.MessageType.
            var messageType = msg.MessageType.ToString();
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }

            // The recipient values are sent unchanged on every attempt.
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                //Metoda poziva davatelja usluget (opcionalno)
                var requestId = MyHCAgent.SendSKZZAndHOSReferral2Response_NMW(msg.Xml, medicalActivity, recipientId, 
                                recipientFirstName, recipientLastName, recipientOrganizationId);
                // Success is a non-blank id; the callback runs and the id is returned.
                if (!string.IsNullOrWhiteSpace(requestId))
                {
                    // The callback's bool result does not affect the return value.
                    afterSendAction(requestId);
                    return requestId;
                }
                
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);
            
            return string.Empty;
        }
        
        #region HRV_Recepti odgovori

        /// <summary>
        /// Takeover request for an HRV prescription, using the same HasSigNV-driven loop as the
        /// SKZZ/BOL takeover. The result is handed to the answer helper.
        /// </summary>
        public string SendZahtjevZaPreuzimanjemReceptHRV(ICezihMessageEntity msg, Func<string, bool> afterSendAction)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));
            
            // ključ je kao /EntIkConfig/EntIkMessages/EntIkMessage
            var messageType = msg.MessageType.ToString();

            // Null if every attempt throws; the answer helper receives it as is.
            ITakeoverPrescriptionHRVResult_NMW result = null;

            // CEZIH zna vratiti da je potpis nevažeći iako traje procedura zamjene certifikata, pa se to pokuša ponoviti 
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                //Metoda poziva davatelja usluget (opcionalno)
                try
                {
                    // The document is the only payload.
                    result = MyHCAgent.SendTakeoverPrescriptionHRV_NMW(msg.Xml);
                    // Any result without a HasSigNV match ends the loop, whatever else its
                    // ErrorDetails hold.
                    if (!HasSigNV(result.ErrorDetails, msg.ServerId))
                        break; // novi pokušaj samo ako je pogreška SigNV
                }
                catch (ObjectDisposedException ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    return string.Empty;

                }
                catch (Exception ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    if (ExceptionHelper.IsSecureChannelException(ex))
                        return string.Empty;
                }
                
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);

            } while (maxRetries > 0);
            
            // The answer helper produces the return value and decides when to call
            // afterSendAction.
            return _cezihAnswerHelper.OdgovorNaZahtjevZaPreuzimanjeReceptHRVNMW(msg, result, afterSendAction);
        }
        
        /// <summary>
        /// Response to an HRV prescription. It follows the same id-returning pattern and argument
        /// order as SendOdgovorNaSKZZIBOLUputnica2, with no try/catch.
        /// </summary>
        public string SendOdgovorNaReceptHRV(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity,
            string recipientId, string recipientOrganizationId, string recipientFirstName = "", string recipientLastName = "")
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Retry key comes from msg.MessageType.
            var messageType = msg.MessageType.ToString();
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }

            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                //Metoda poziva davatelja usluget
                var requestId = MyHCAgent.SendPrescriptionHRVResponse_NMW(msg.Xml, medicalActivity,
                                recipientId, recipientFirstName, recipientLastName, recipientOrganizationId);
                // A non-blank id is success; a blank one leads to the retry check.
                if (!string.IsNullOrWhiteSpace(requestId))
                {
                    afterSendAction(requestId);
                    return requestId;
                }
                
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);

            return string.Empty;
        }
        #endregion
        
        /// <summary>
        /// Response to a PZZ2 referral. It uses the same uncaught id-returning loop and recipient
        /// argument order as the other response methods.
        /// </summary>
        public string SendOdgovorNaUputnicaULabPZZ2(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity, 
            string recipientId, string recipientOrganizationId, string recipientFirstName = "", string recipientLastName = "")
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            var messageType = msg.MessageType.ToString();
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }

            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                //Metoda poziva davatelja usluget
                var requestId = MyHCAgent.SendPZZReferral2Response_NMW(msg.Xml, medicalActivity,
                                recipientId, recipientFirstName, recipientLastName, recipientOrganizationId);
                // A non-blank id is passed to the callback and returned.
                if (!string.IsNullOrWhiteSpace(requestId))
                {
                    afterSendAction(requestId);
                    return requestId;
                }
                
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);

            return string.Empty;
        }
        
        /// <summary>
        /// SKZZ/BOL referral send with the acknowledgement loop used by SendReceptHRV. The final
        /// result goes to SendSKZZIBOLUputnica2AcceptAcknowledge.
        /// </summary>
        public string SendSKZZIBOLUputnica_NMW(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity,string overseerType = null, string overseerId = null)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Unlike the other acknowledgement sends, the retry key here comes from
            // msg.MessageType.
            var messageType = msg.MessageType.ToString();
            
            OverseerType overseerTypeValue = OverseerType.PAT;
            // Both overseer values must be non-blank and the type must parse, otherwise PAT with a
            // null id.
            if (!string.IsNullOrWhiteSpace(overseerType) && !string.IsNullOrWhiteSpace(overseerId))
            {
                var parsingSucceeded = Enum.TryParse(overseerType, true, out overseerTypeValue); // PAT or PROXY
                if (!parsingSucceeded)
                {
                    overseerTypeValue = OverseerType.PAT;
                    overseerId = null;
                }
            }
            else
                overseerId = null;

            // Fallback applied once, before the loop.
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }
            
            var document = msg.Xml;
            // Null if every attempt throws; the acknowledgement helper then reports it.
            ISKZZAndHOSReferral2AcceptAcknowledge result = null;

            // CEZIH zna vratiti da je potpis nevažeći iako traje procedura zamjene certifikata, pa se to pokuša ponoviti 
            var maxRetries = MaxRetriesOnSignatureError;
            do
            {
                try
                {
                    // The same document, overseer and activity are sent on every attempt.
                    result = MyHCAgent.SendSKZZAndHOSReferral2_NMW(document, overseerTypeValue, overseerId, medicalActivity);

                    // A returned exception is reported and stops the send only if it is a
                    // secure-channel failure.
                    if (result.ThrownException != null)
                    {
                        SendCezihMsgSenderException(msg, result.ThrownException);
                        if (ExceptionHelper.IsSecureChannelException(result.ThrownException))
                            return string.Empty;
                    }
                    else if (result.Response != null && result.Response.ReasonCode != ReasonCode.NOT_OK)
                    {
                        break;
                    }
                }
                catch (ObjectDisposedException ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    SendCezihMsgSenderException(msg, ex);
                    if (ExceptionHelper.IsSecureChannelException(ex))
                        return string.Empty;
                }
                
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);

            // Validates the last result, runs the callback and records the response under
            // OdgovorNaSKZZIBOLUputnica.
            return SendSKZZIBOLUputnica2AcceptAcknowledge(msg, result, afterSendAction);
        }
        
        
        /// <summary>
        /// Sends a message to a list of recipients and returns the request id from the agent. There
        /// is no try/catch, so exceptions go to the caller. A null recipients list throws at
        /// recipients.Count before anything is sent.
        /// </summary>
        public string SendCommunicationMessage(ICezihMessageEntity msg, Func<string, bool> afterSendAction, string medicalActivity, List<CezihInformationRecipient> recipients)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));
            Preconditions.CheckNotNull(afterSendAction, nameof(afterSendAction));

            // Retry key comes from msg.MessageType.
            var messageType = msg.MessageType.ToString();
            var maxRetries = MaxRetriesOnSignatureError;
            
            // Sized from the list, so an empty list sends an empty recipient array.
            IInformationRecipientData[] informationRecipients = new EntIkInformationRecipientData[recipients.Count];
            var i = 0;
            // The recipients are copied once, before the loop, and every attempt sends the same
            // array.
            foreach (var recipient in recipients)
            {
                // Copies the five recipient fields one to one; no field is checked or defaulted.
                IInformationRecipientData informationRecipient = new EntIkInformationRecipientData
                {
                    FirstName = recipient.FirstName,
                    InstanceIdentifier = recipient.InstanceIdentifier,
                    LastName = recipient.LastName,
                    GroupIdInstance = recipient.GroupIdInstance,
                    PractitionerOID = recipient.PractitionerOID
                };
                // i tracks the next free slot and ends equal to recipients.Count.
                informationRecipients[i++] = informationRecipient;
            }

            // Blank activity falls back to the constructor value.
            if (string.IsNullOrWhiteSpace(medicalActivity))
            {
                medicalActivity = _medicalActivity;
            }

            do
            {
                //Metoda poziva davatelja usluget (opcionalno)
               
                    var requestId = MyHCAgent.SendCommunicationMessage(msg.Xml, informationRecipients, medicalActivity);
                    // A non-blank id is success; a blank one leads to the retry check.
                    if (!string.IsNullOrWhiteSpace(requestId))
                    {
                        // The callback runs before the return; its bool result is ignored.
                        afterSendAction(requestId);
                        return requestId;
                    }
                    
                
                maxRetries = CheckIfRetryNeeded(maxRetries, messageType, msg.ServerId);
            } while (maxRetries > 0);

            // Returned when retries run out without an id.
            return string.Empty;
        }

        #region RefactoringAnotherDifferences

        /// <summary>
        /// Final step for prescription acknowledgements. Each failed check reports an error naming
        /// the answer kind and the document's Value and returns an empty string. On success it
        /// calls afterSendAction with RequestId, then passes the Response to EndRequestHelper with
        /// the answer as an int. An exception from either call is caught and reported, and the
        /// method returns empty even though the callback may already have run.
        /// </summary>
        private string SendPrescriptionHRVAcceptAcknowledge(ICezihMessageEntity msg, IPrescriptionHRVAcceptAcknowledge result, Func<string, bool> afterSendAction)
        {
            // Fixes the answer kind; its name goes into error texts and it is passed, cast to int,
            // to EndRequestHelper.
            var cezihAnswer = CezihAnswer.OdgovorNaReceptHRVNMW;
            var cezihAnswerName = cezihAnswer.ToString();

            var document = msg.Xml;

            try
            {
                // Catches the case where no attempt in the retry loop ever returned a result.
                if (result == null)
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result is null for: " + document.Value));
                    return string.Empty;
                }

                // Checked before Response, so a returned exception takes priority even when a
                // Response is also present.
                if (result.ThrownException != null)
                {
                    SendCezihMsgSenderException(msg, result.ThrownException);
                    return string.Empty;
                }
                
                // A missing Response cannot be passed to EndRequestHelper, so it is reported as an
                // error.
                if (result.Response == null)
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result.Response is null for: " + document.Value));
                    return string.Empty;
                }

                // Without a RequestId there is nothing to hand to the callback or to return.
                if (string.IsNullOrWhiteSpace(result.RequestId))
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result.RequestId is empty for: " + document.Value));
                    return string.Empty;
                }

                // The callback runs before the response is recorded, so a failure in
                // EndRequestHelper comes after the callback has already seen the id.
                afterSendAction(result.RequestId);

                // Records the response under this answer kind for the request id.
                EndRequestHelper(result.Response, (int)cezihAnswer, cezihAnswerName, result.RequestId, msg);
                return result.RequestId;
            }
            catch (Exception ex)
            {
                // Covers exceptions from the callback and from EndRequestHelper; the caller then
                // gets an empty string.
                SendCezihMsgSenderException(msg, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Same checks and order as the prescription helper, recorded under
        /// OdgovorNaUputnicaULabPZZ2. Here a missing Response is reported with the text
        /// "ResultPayload is empty".
        /// </summary>
        private string SendPZZReferral2AcceptAcknowledge(ICezihMessageEntity msg, IPZZReferral2AcceptAcknowledge result, Func<string, bool> afterSendAction)
        {
            // This answer kind separates PZZ2 referral results from sample results, which use the
            // same result type.
            var cezihAnswer = CezihAnswer.OdgovorNaUputnicaULabPZZ2;
            var cezihAnswerName = cezihAnswer.ToString();

            var document = msg.Xml;

            try
            {
                if (result == null)
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result is null for: " + document.Value));
                    return string.Empty;
                }

                if (result.ThrownException != null)
                {
                    SendCezihMsgSenderException(msg, result.ThrownException);
                    return string.Empty;
                }
                
                if (result.Response == null)
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result.ResultPayload is empty for: " + document.Value));
                    return string.Empty;
                }

                if (string.IsNullOrWhiteSpace(result.RequestId))
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result.RequestId is empty for: " + document.Value));
                    return string.Empty;
                }

                afterSendAction(result.RequestId);

                EndRequestHelper(result.Response, (int)cezihAnswer, cezihAnswerName, result.RequestId, msg);
                return result.RequestId;
            }
            catch (Exception ex)
            {
                SendCezihMsgSenderException(msg, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Same checks and order as the other acknowledgement helpers, applied to
        /// sample-information results and recorded under OdgovorNaUzorkeZaUputnicaULabPZZ.
        /// </summary>
        private string SendPZZReferral2SampleInformationAcceptAcknowledge(ICezihMessageEntity msg, IPZZReferral2AcceptAcknowledge result, Func<string, bool> afterSendAction)
        {
            // Same result type as the referral helper, recorded under a different answer kind.
            var cezihAnswer = CezihAnswer.OdgovorNaUzorkeZaUputnicaULabPZZ;
            var cezihAnswerName = cezihAnswer.ToString();

            var document = msg.Xml;

            try
            {
                if (result == null)
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result is null for: " + document.Value));
                    return string.Empty;
                }

                if (result.ThrownException != null)
                {
                    SendCezihMsgSenderException(msg, result.ThrownException);
                    return string.Empty;
                }

                if (result.Response == null)
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result.ResultPayload is empty for: " + document.Value));
                    return string.Empty;
                }

                if (string.IsNullOrWhiteSpace(result.RequestId))
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result.RequestId is empty for: " + document.Value));
                    return string.Empty;
                }

                afterSendAction(result.RequestId);

                EndRequestHelper(result.Response, (int)cezihAnswer, cezihAnswerName, result.RequestId, msg);
                return result.RequestId;
            }
            catch (Exception ex)
            {
                SendCezihMsgSenderException(msg, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Same checks and order as the other acknowledgement helpers, for SKZZ/BOL referral
        /// results. Success runs the callback and then EndRequestHelper under
        /// OdgovorNaSKZZIBOLUputnica.
        /// </summary>
        private string SendSKZZIBOLUputnica2AcceptAcknowledge(ICezihMessageEntity msg, ISKZZAndHOSReferral2AcceptAcknowledge result, Func<string, bool> afterSendAction)
        {
            // This answer name appears in every error text this helper produces.
            var cezihAnswer = CezihAnswer.OdgovorNaSKZZIBOLUputnica;
            var cezihAnswerName = cezihAnswer.ToString();

            var document = msg.Xml;

            try
            {
                if (result == null)
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result is null for: " + document.Value));
                    return string.Empty;
                }

                if (result.ThrownException != null)
                {
                    SendCezihMsgSenderException(msg, result.ThrownException);
                    return string.Empty;
                }

                if (result.Response == null)
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result.ResultPayload is empty for: " + document.Value));
                    return string.Empty;
                }

                if (string.IsNullOrWhiteSpace(result.RequestId))
                {
                    SendCezihMsgSenderException(msg, new CytaviaException(cezihAnswerName + ": result.RequestId is empty for: " + document.Value));
                    return string.Empty;
                }

                afterSendAction(result.RequestId);

                EndRequestHelper(result.Response, (int)cezihAnswer, cezihAnswerName, result.RequestId, msg);
                return result.RequestId;
            }
            catch (Exception ex)
            {
                SendCezihMsgSenderException(msg, ex);
                return string.Empty;
            }
        }

        #endregion

        #endregion // Specific 2.7 methods
    }
}
