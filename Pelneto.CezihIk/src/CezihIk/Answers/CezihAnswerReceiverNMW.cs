/*
 * Event handlers take answers that the HC agent raises as EventArgs. Each handler recasts the
 * argument to the HC service interface it expects and turns it into a transfer object that the
 * base class publishes. Most HCAgentOn handlers follow one path: check e, pick a CezihAnswer whose
 * name also serves as the answer label, and cast. They then collapse ErrorDetails into three text
 * codes through MyEntIkAnswerAdapter, build an AnswerTransferData and hand it to
 * SendAnswerReceived; any failure after the cast goes to SendCezihAnswerReceiveException instead.
 * HCAgentOnEndSendRequest publishes a MessageSentInfo instead, and
 * HCAgentOnPatientInformationResult first decrypts patient data and publishes it separately. The
 * Odgovor methods at the end are called directly with a sent message and its result, validate the
 * result, pass the CEZIH RequestId to the caller's afterSendAction and return it, or return an
 * empty string when anything is rejected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.Pkcs;
using Easy.MessageHub;
using Pelneto.Extensions;
using Newtonsoft.Json;
using CezihContracts;
using CezihContracts.EntIk;
using CezihContracts.Entity;
using CezihContracts.Metadata;
using com.ericsson.healthcare;
using HcService = com.ericsson.healthcare;
using System.Xml;

namespace CezihIk.Answers {
    /// <summary>
    /// Trida za zaprimanje odgovora preko Cezih HC 
    /// </summary>
    public class CezihAnswerReceiverNMW : CezihAnswerReceiverBase, IHCAgentAnswersNMW, ICezihAnswerHelperNMW {

        #region Constructor

        /// <summary>
        /// Adds no state of its own: the hub, answer adapter and logger all go to the base class.
        /// The members the handlers use (MyEntIkAnswerAdapter, Logger and the Send methods) are not
        /// declared in this class, so they come from that base.
        /// </summary>
        public CezihAnswerReceiverNMW(IMessageHub messageHub, IEntIkAnswerAdapter entIkAnswerAdapter, Pelneto.Log.ILogger logger)
            : base(messageHub, entIkAnswerAdapter, logger) { }

				#endregion

				#region IHCAgentAnswers implementation

				/// <summary>
				/// Odgovor koji Arhiva salje na zahtjev slanja poruka od strane drugih ustanova/ordinacija prema CEZIH Arhivi za prispjece pacijenata (dolazak/odlazak);
				/// </summary>
				public void HCAgentOnCommunicationMessageRequestFromG1(object sender, EventArgs e) {
            // The check on e comes first because the cast below and every later read of result
            // depend on it. The CezihAnswer chosen next fixes both the numeric type in the
            // transfer object and the text label used when publishing.
            e.CheckNotNull(nameof(e));

            // Unos obrasca za zahtjev za slanje i prijem poruka
            CezihAnswer currentCezihAnswer = CezihAnswer.OdgovorNaZahtjevZaSlanjeIPrimanjePoruka;
            // The label is the enum member's name:
            // CezihAnswer.OdgovorNaZahtjevZaSlanjeIPrimanjePoruka becomes the string
            // "OdgovorNaZahtjevZaSlanjeIPrimanjePoruka". That string goes to both
            // SendAnswerReceived and the exception path, so a success and a failure from this
            // handler carry the same label.
            var ikAnswerType = currentCezihAnswer.ToString();

            // Declared before the try blocks so that the second catch can still read RequestId and
            // ResponseId from it.
            HcService.ICommunicationMessageRequest result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                // A direct cast, not "as": if the agent passes EventArgs that do not implement
                // ICommunicationMessageRequest, an InvalidCastException is thrown and caught
                // below, rather than a null flowing on into the field reads.
                result = (HcService.ICommunicationMessageRequest)e;
            }
            catch (Exception ex) {
                // A failed cast is only logged and the handler returns. Nothing is published,
                // because without a typed result there is no RequestId or ResponseId to report the
                // failure against.
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnCommunicationMessageRequestFromG1)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                // The three error strings stay empty unless ErrorDetails is present, so an answer
                // without errors carries empty codes rather than nulls.
                var errorMessageCode = string.Empty;
                var errorReasonCode = string.Empty;
                var resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    // ErrorDetails is copied once into a List<IErrorDetails>, and that same list
                    // is passed to all three adapter calls. The message type code, reason code and
                    // text are therefore all derived from the same set of entries.
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                // AnswerTransferData takes fifteen positional values. Read against the parameters
                // of MakeOdgovorNaZahtjevZaSKZZIBOLUputnica2, they are: type, answer XML, a second
                // payload string, request id, response id, ack code, message type code, reason
                // code, result text, author, server id, flags, a number, response time and
                // recipient. Here the author comes from FormatAuthorAttribute and the recipients
                // from FormatRecipients, while response time stays empty. Every value passed is a
                // string except the first and the thirteenth, so two swapped strings still
                // compile; keep the order exact.
                var answerData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResponsePayload ?? string.Empty, // <RequestCommunicationMessageTransmissionResponse>
                                                         string.Empty, result.RequestId ?? string.Empty,
                                                        result.ResponseId ?? string.Empty,
                                                        result.AckCode.ToString(), errorMessageCode, errorReasonCode, resultText,
                                                        MyEntIkAnswerAdapter.FormatAuthorAttribute(result.Author, result.MedicalActivity),
                                                        string.Empty, string.Empty, 0,
                                                        string.Empty, MyEntIkAnswerAdapter.FormatRecipients(result.InformationRecipients)
                                                        );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerData, ikAnswerType);
            }
            catch (Exception ex) {
                // Anything thrown while formatting or publishing is reported with the same label
                // and the result's ids, so the failure can be tied back to the request. The ??
                // string.Empty keeps null ids from being passed on.
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na poruku sleanu od strane druge ustanove/ordinacije prema CEZIH Arhivi za razmjenu poruka izmedju zdravstvenih ustanova i ordinacija;
        /// </summary>
        public void HCAgentOnCommunicationMessageResult(object sender, EventArgs e) {
            // Same flow as the request handler above, but it casts to
            // ICommunicationMessageResponse and publishes under
            // OdgovorNaPrimljenuSlanjeIPrimanjePoruka.
            e.CheckNotNull(nameof(e));

            // Prijem odgovora od strane centralne arhive: status o zaprimljenoj poruci
            CezihAnswer currentCezihAnswer = CezihAnswer.OdgovorNaPrimljenuSlanjeIPrimanjePoruka;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.ICommunicationMessageResponse result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.ICommunicationMessageResponse)e;
            }
            catch (Exception ex) {
                // The log context is built with nameof, so renaming this method changes the text
                // written to the log for a failed cast.
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnCommunicationMessageResult)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            string errorMessageCode = string.Empty;
            // Here the error strings are declared outside the try, unlike in the first handler.
            // Both placements behave the same, because the catch does not read them.
            string errorReasonCode = string.Empty;
            string resultText = string.Empty;
            try {
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                // No payload is taken from the result. The answer XML is a self-closing element
                // named after the label, so this answer is sent as
                // "<OdgovorNaPrimljenuSlanjeIPrimanjePoruka/>". Author stays empty, ResponseTime
                // fills the response-time slot, and FormatRecipient builds the recipient from id,
                // first name, last name and organization id.
                var answerData = new AnswerTransferData((int)currentCezihAnswer,
                                                        @"<" + ikAnswerType + @"/>", string.Empty, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty,
														result.AckCode.ToString(), errorMessageCode, errorReasonCode, resultText,    
                                                        string.Empty, string.Empty, string.Empty, 0,
                                                        result.ResponseTime ?? string.Empty,
                                                        MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientHealthcareOrganizationId));

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na slanje obrasca zubne sluzbe prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnDentistInsuranceCompanyEncounterResultNMW(object sender, EventArgs e) {
            // Dental encounter report result. The payload slot carries the result's own
            // ResponsePayload, the same shape used by the GP, gynecologist, pediatrician,
            // sick-leave and storno handlers further down.
            e.CheckNotNull(nameof(e));

            // Prijem odgovora od strane centralne arhive: status obrasca s podacima o pruzenoj zdravstvenoj usluzi  
            CezihAnswer currentCezihAnswer = CezihAnswer.OdgovorNaSlanjeObrasca_stomatologija;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IDentistInsuranceCompanyEncounterReportResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                // Each handler accepts only its own result interface. An event of another kind
                // fails this cast and is logged, not published.
                result = (HcService.IDentistInsuranceCompanyEncounterReportResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnDentistInsuranceCompanyEncounterResultNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            string errorMessageCode = string.Empty;
            string errorReasonCode = string.Empty;
            string resultText = string.Empty;
            try {
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                // The author, server id and flags slots are empty and the numeric slot is zero;
                // ResponseTime and FormatRecipient fill the last two slots. A null ResponsePayload
                // becomes an empty answer XML rather than stopping the handler.
                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResponsePayload ?? string.Empty, // <DentistInsuranceCompanyEncounterReportTransmissionResponse>
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, string.Empty, string.Empty, 0,
                                                         result.ResponseTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientHealthcareOrganizationId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Handles the end-of-send notification and differs from the other handlers in three ways.
        /// It has no CezihAnswer and labels itself with its own method name. It publishes a
        /// MessageSentInfo through SendMessageSentInfo instead of an AnswerTransferData. It also
        /// refuses to publish without a RequestId, because that value becomes the message id in the
        /// info.
        /// </summary>
        public void HCAgentOnEndSendRequest(object sender, EventArgs e) {
            e.CheckNotNull(nameof(e));

            // nameof gives the plain text "HCAgentOnEndSendRequest", which serves as the label
            // both for logging and for the exception path.
            var ikAnswerType = nameof(HCAgentOnEndSendRequest);

            IEndSendRequest result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                // IEndSendRequest is used without the HcService alias; both using directives name
                // the same namespace, so it belongs to the same family of HC service types as the
                // other casts.
                result = (IEndSendRequest)e;
            }
            catch (Exception ex) {
                // The log context is the class name joined to the label, e.g.
                // "CezihAnswerReceiverNMW.HCAgentOnEndSendRequest".
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{ikAnswerType}", ex);
                return;
            }

			//primjeni serijalizaciju ODGOVORA za event P1
			try {
				// IsNullOrWhiteSpace treats null, "" and "   " alike, so any of them counts as a
				// missing request id.
				var ikMessageId = result.RequestId;
				if (string.IsNullOrWhiteSpace(ikMessageId)) {
					// A blank RequestId is both logged and published as an exception with an empty
					// message id. The method then returns without sending any MessageSentInfo,
					// since there is no id to attach it to.
					var ex = new CytaviaException(ikAnswerType + ": result.RequestId je prazan! Ignoriram IEndSendRequest.");
					this.Logger.LogException(ikAnswerType, ex);
					this.SendCezihAnswerReceiveException(ikAnswerType, string.Empty, result.ResponseId ?? string.Empty, ex);
					return;
				}

				// The id is written to the debug log before any formatting, so a later failure can
				// still be matched to a message in the log.
				Logger.LogDebug2($"{ikAnswerType} ikMessageId={ikMessageId}");

				var errorMessageCode = string.Empty;
				var errorReasonCode = string.Empty;
				var resultText = string.Empty;
				// When ErrorDetails is present it takes precedence. Otherwise the codes come from
				// the result's own MessageTypeCode, ReasonCode and Text, a fallback that none of
				// the AnswerTransferData handlers above use.
				if (result.ErrorDetails != null) {
					var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
					errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
					errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
					resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
				} else {
					// The two codes are turned into text with ToString(). Text may be null, so it
					// is coalesced to an empty string.
					errorMessageCode = result.MessageTypeCode.ToString();
					errorReasonCode = result.ReasonCode.ToString();
					resultText = result.Text ?? string.Empty;
				}
				//
				var ikAnswerId = result.ResponseId;
				// A blank ResponseId is replaced with a fresh GUID string, which by default is 36
				// characters in the hyphenated "D" format. The published info therefore always has
				// a non-empty answer id.
				if (string.IsNullOrWhiteSpace(ikAnswerId)) {
					ikAnswerId = Guid.NewGuid().ToString();
				}
				// MessageSentInfo takes, in this order: ack code, message type code, reason code,
				// message id, text and answer id. The message id here is the RequestId already
				// checked to be non-blank.
				var answerData = new MessageSentInfo(result.AckCode.ToString(),
													 errorMessageCode, errorReasonCode,
													 ikMessageId,
													 resultText,
													 ikAnswerId
													 );
				//posalji serijalizirani odgovor
				SendMessageSentInfo(answerData);
			} catch (Exception ex) {
				// Unlike most handlers, this catch logs the exception before publishing it, so a
				// failure shows up both in the log and on the exception path.
				this.Logger.LogException(ikAnswerType, ex);
				this.SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
			}
		}


		/// <summary>
		/// Odgovor koji Arhiva salje na slanje obrasca o prijavi pruzene zdr.usluge od strane lijecnika opce prakse prema CEZIH Arhivi;
		/// </summary>
		public void HCAgentOnGPInsuranceCompanyEncounterResultNMW(object sender, EventArgs e) {
            // GP encounter report result. It has the same shape as the dental handler and differs
            // only in the CezihAnswer value and the interface it casts to.
            e.CheckNotNull(nameof(e));

            //tekuci odgovor
            CezihAnswer currentCezihAnswer = CezihAnswer.OdgovorNaSlanjeObrasca;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IGPInsuranceCompanyEncounterReportResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.IGPInsuranceCompanyEncounterReportResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnGPInsuranceCompanyEncounterResultNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            string errorMessageCode = string.Empty;
            string errorReasonCode = string.Empty;
            string resultText = string.Empty;
            try {
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                // OdgovorNaSlanjeObrasca is cast to int for the first slot. SendAnswerReceived
                // receives the enum name as its label, not the number.
                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResponsePayload ?? string.Empty, // <GPInsuranceCompanyEncounterReportTransmissionResponse>
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, string.Empty, string.Empty, 0,
                                                         result.ResponseTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientHealthcareOrganizationId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na slanje obrasca o prijavi pruzene zdr.usluge od strane ginekoloskog tima prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnGynecologistInsuranceCompanyEncounterResultNMW(object sender, EventArgs e) {
            // Gynecologist encounter result, with the same mapping as the GP and dental handlers.
            e.CheckNotNull(nameof(e));

            // Prijem odgovora od strane centralne arhive: status obrasca s podacima o pruzenoj zdravstvenoj usluzi  
            CezihAnswer currentCezihAnswer = CezihAnswer.OdgovorNaSlanjeObrasca_ginekologija;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IGynecologistInsuranceCompanyEncounterReportResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.IGynecologistInsuranceCompanyEncounterReportResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnGynecologistInsuranceCompanyEncounterResultNMW)}", ex);
                return;
            }

            // The error strings are declared inside the try here; since the catch does not use
            // them, this changes nothing.
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResponsePayload ?? string.Empty, // <GynecologistInsuranceCompanyEncounterReportTransmissionResponse>
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, string.Empty, string.Empty, 0,
                                                         result.ResponseTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientHealthcareOrganizationId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na slanje izvjesca o ozljedama i bolestima prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnInjuryAndIllnessReportResultNMW(object sender, EventArgs e) {
            // Injury and illness report result. This handler and the malignant-illness, Pompidou,
            // serious-infection and unwanted-immunization handlers all send the self-closing label
            // element as answer XML, and they take their time from AcknowledgeTime rather than
            // ResponseTime.
            e.CheckNotNull(nameof(e));

            //tekuci odgovor
            CezihAnswer currentCezihAnswer = CezihAnswer.OdgovorNaSlanjeIzvjesca_ozljede;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IInjuryAndIllnessReportResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.IInjuryAndIllnessReportResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnInjuryAndIllnessReportResultNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                // The recipient is built from the doctor's id, first and last name and the medical
                // institution id. The malignant-illness handler instead passes only the doctor and
                // institution ids to FormatReportSender.
                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                        @"<" + ikAnswerType + @"/>", string.Empty, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty,
														result.AckCode.ToString(),
														errorMessageCode,
                                                        errorReasonCode,
                                                        resultText,    
                                                        string.Empty, string.Empty, string.Empty, 0,
                                                        result.AcknowledgeTime ?? string.Empty,
                                                        MyEntIkAnswerAdapter.FormatRecipient(result.MedicalDoctorId, result.MedicalDoctorFirstName, result.MedicalDoctorLastName, result.MedicalInstitutionId)
                                                        );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na prijavu zlocudnih bolesti prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnMalignousIllnessReportResultNMW(object sender, EventArgs e) {
            // Malignant illness report result, published under
            // OdgovorNaSlanjePrijaveZlocudnePretrage.
            e.CheckNotNull(nameof(e));

            //tekuci odgovor
            var currentCezihAnswer = CezihAnswer.OdgovorNaSlanjePrijaveZlocudnePretrage;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IMalignousIllnessReportResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.IMalignousIllnessReportResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnMalignousIllnessReportResultNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                // For this type the answer XML is the literal
                // "<OdgovorNaSlanjePrijaveZlocudnePretrage/>". FormatReportSender receives only
                // the doctor id and the institution id.
                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                        @"<" + ikAnswerType + @"/>", string.Empty, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty,
														result.AckCode.ToString(),
														errorMessageCode,
                                                        errorReasonCode,
                                                        resultText,
                                                        string.Empty, string.Empty, string.Empty, 0, 
                                                        result.AcknowledgeTime ?? string.Empty,
                                                        MyEntIkAnswerAdapter.FormatReportSender(result.MedicalDoctorId, result.MedicalInstitutionId)
                                                        );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje nakon obavijesti o medicinskoj njezi kod kuce prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnPatientCareProvisionCompleteNotificationNMW(object sender, EventArgs e) {
            // Completed home-care notification. Its payload slot takes result.Result rather than a
            // ResponsePayload property.
            e.CheckNotNull(nameof(e));

            // Obavijest o medicinskoj njezi kod kuce
            CezihAnswer currentCezihAnswer = CezihAnswer.ObavijestONjezi;
            // The promise handler below uses the same CezihAnswer.ObavijestONjezi. Subscribers
            // therefore receive both under one type and label and can only tell them apart by
            // content or ids.
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IPatientCareProvisionReportCompleteNotification_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.IPatientCareProvisionReportCompleteNotification_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnPatientCareProvisionCompleteNotificationNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.Result ?? string.Empty, // <PatientCareProvisionReportCompleteNotificationResult>
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, string.Empty, string.Empty, 0,
                                                         result.ResponseTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientHealthcareOrganizationId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje nakon prijema obavijesti o obavljenoj medicinskoj njezi kod kuce prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnPatientCareProvisionPromiseNMW(object sender, EventArgs e) {
            // Promise counterpart of the completion handler above: same answer type, same Result
            // payload and same recipient fields. Only the interface it casts to differs.
            e.CheckNotNull(nameof(e));

            // Prijem obavijesti o medicinskoj njezi kod kuce
            CezihAnswer currentCezihAnswer = CezihAnswer.ObavijestONjezi;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IPatientCareProvisionReportPromise_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.IPatientCareProvisionReportPromise_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnPatientCareProvisionPromiseNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.Result ?? string.Empty,
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, string.Empty, string.Empty, 0,
                                                         result.ResponseTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientHealthcareOrganizationId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }


		/// <summary>
		/// Odgovor koji Arhiva salje na upit o pacijentu prema CEZIH Arhivi;
		/// </summary>
		public void HCAgentOnPatientInformationResult(object sender, EventArgs e) {
			// Patient registry result. This is the only handler here that can publish several
			// messages for one event: one PatientInfoTransferData, plus one AnswerTransferData for
			// each entry in Results.
			e.CheckNotNull(nameof(e));

			// Zaprimanje podataka o pacijentu
			CezihAnswer currentCezihAnswer = CezihAnswer.PodaciOPacijentu;
			var ikAnswerType = currentCezihAnswer.ToString();

			HcService.IPersonRegistryResult result = null;

			//preslikaj trenutni objekt u tip koji je akceptirao HC servis
			try {
				result = (HcService.IPersonRegistryResult)e;
			} catch (Exception ex) {
				this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnPatientInformationResult)}", ex);
				return;
			}

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                // errorMessageCode is never assigned in this method and stays empty. The codes
                // that are sent come directly from result.MessageTypeCode and ReasonCode, and
                // ErrorDetails is not read at all.
                string errorMessageCode = string.Empty;

                // A non-null Results array takes the data branch and a null one takes the
                // acknowledgement branch. An empty but non-null array also takes the data branch
                // and fails at Results[0], ending in the exception path.
                if (result.Results != null) {//Results container has multiple outputs: upit od CEZIH-a

                    string patientKodiraniGip = string.Empty,
                            patientMBOsiguraneOsobe = string.Empty;

                    //Extract all metainfo : 1. encripted bundle; 2. MBO osigurane
                    var patientInfoXml = result.Results[0].LoadXml(false);
                    // Only the first result is parsed for KodiraniGIP and MBOsiguraneOsobe. If an
                    // element is missing, XmlNodeList returns null for index 0 and reading
                    // InnerText throws, which the outer catch reports.
                    patientKodiraniGip = patientInfoXml.GetElementsByTagName("KodiraniGIP")[0].InnerText;

                    // The KodiraniGIP text is base64 of a CMS enveloped message. Decode parses it.
                    // The parameterless Decrypt searches the current user's and the machine's
                    // certificate stores for a matching recipient certificate with a private key;
                    // if none is found it throws and nothing from Results is published.
                    EnvelopedCms cms = new EnvelopedCms();
                    // Convert.FromBase64String throws a FormatException on text that is not valid
                    // base64, which also lands in the outer catch.
                    byte[] Val1 = Convert.FromBase64String(patientKodiraniGip);
                    cms.Decode(Val1);
                    cms.Decrypt();
                    // The decrypted bytes are read as ASCII, so any byte above 127 becomes "?".
                    // The decrypted value goes only into PatientInfoTransferData. The per-result
                    // answers carry the raw XML, where the value is still encrypted.
                    var decriptedGipString = Encoding.ASCII.GetString(cms.ContentInfo.Content);

                    // MBOsiguraneOsobe is read as plain text from the same first result, after
                    // decryption, so a decryption failure stops before this point.
                    patientMBOsiguraneOsobe = patientInfoXml.GetElementsByTagName("MBOsiguraneOsobe")[0].InnerText;

                    //Result container has multiple outputs: Results bundle
                    //umetni serijalizirani odgovor u listu da imamo jedinstvenu logiku primanja
                    var answerDataPI = new PatientInfoTransferData(result.RequestId ?? string.Empty,
                                                                    result.ResponseId ?? string.Empty,
                                                                    decriptedGipString, patientMBOsiguraneOsobe
                                                            );
                    // Patient info is published before any answer, so subscribers see it first. If
                    // this call throws, the loop below never runs.
                    SendPatientInfo(answerDataPI);

                    //
                    var answerData = new IAnswerTransferData[result.Results.Length];

                    //serijaliziraj XML
                    for (int i = 0; i < result.Results.Length; i++) {
                        // The slot mapping differs from the other handlers. MessageTypeCode and
                        // ReasonCode fill the code slots, result.Text as given fills the
                        // result-text slot, and the empty errorMessageCode fills the author slot.
                        // Response time and recipient stay empty.
                        answerData[i] = new AnswerTransferData((int)currentCezihAnswer, result.Results[i] ?? string.Empty, //<RequestPersonRegistryTransmissionResponse> 
                                                string.Empty, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty,
                                                 result.AckCode.ToString(), result.MessageTypeCode.ToString(),
                                                 result.ReasonCode.ToString(), result.Text, errorMessageCode,
                                                 string.Empty, string.Empty, 0,
                                                 string.Empty, string.Empty
                                                );
                        //posalji serijalizirani odgovor
                        SendAnswerReceived(answerData[i], ikAnswerType);
                    }
                } else { //Results container has no outputs: acknowledge receipt of original HC request
                    // With no Results, the answer XML is just "<PodaciOPacijentu/>". It still
                    // carries the ack and codes, so the caller learns the outcome of its query.
                    var answerData = new AnswerTransferData((int)currentCezihAnswer, @"<" + ikAnswerType + @"/>", //AcknowledgeTransmissionResponse
                            string.Empty, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty,
                             result.AckCode.ToString(), result.MessageTypeCode.ToString(),
                             result.ReasonCode.ToString(), result.Text, errorMessageCode,
                             string.Empty, string.Empty, 0,
                             string.Empty, string.Empty
                            );

                    //posalji serijalizirani odgovor
                    SendAnswerReceived(answerData, ikAnswerType);
                }
            }
            catch (Exception ex) {
                // The failures that reach this point include bad base64, decryption errors and
                // missing XML elements. Answers already sent before a failure inside the loop stay
                // sent.
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na prijavu pružene zdravstvene usluge od strane pedijatrijskog tima prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnPediatricianInsuranceCompanyEncounterResultNMW(object sender, EventArgs e) {
            // Pediatrician encounter result, with the same mapping as the GP handler, under
            // OdgovorNaSlanjeObrasca_pedijatrija.
            e.CheckNotNull(nameof(e));

            //tekuci odgovor
            var currentCezihAnswer = CezihAnswer.OdgovorNaSlanjeObrasca_pedijatrija;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IPediatricianInsuranceCompanyEncounterReportResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.IPediatricianInsuranceCompanyEncounterReportResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnPediatricianInsuranceCompanyEncounterResultNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResponsePayload ?? string.Empty, // <PediatricianInsuranceCompanyEncounterReportTransmissionResponse>
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, string.Empty, string.Empty, 0,
                                                         result.ResponseTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientHealthcareOrganizationId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

		/// <summary>
		/// Odgovor koji Arhiva salje na slanje obrasca o Pompidou reakcijama prema CEZIH Arhivi;
		/// </summary>
		public void HCAgentOnPompidouReportResultNMW(object sender, EventArgs e) {
			// Pompidou report result. It sends "<OdgovorNaSkraceniPompidouObrazac/>" as its answer
			// XML and builds the report sender from the doctor and institution ids.
			e.CheckNotNull(nameof(e));

			//tekuci odgovor
			CezihAnswer currentCezihAnswer = CezihAnswer.OdgovorNaSkraceniPompidouObrazac;
			var ikAnswerType = currentCezihAnswer.ToString();

			HcService.IPompidouReportResult_NMW result = null;
			
			//preslikaj trenutni objekt u tip koji je akceptirao HC servis
			try {
				result = (HcService.IPompidouReportResult_NMW)e;
			}
			catch (Exception ex) {
				this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnPompidouReportResultNMW)}", ex);
				return;
			}

			//primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
			try {
				string errorMessageCode = string.Empty;
				string errorReasonCode = string.Empty;
				string resultText = string.Empty;
				if (result.ErrorDetails != null) {
					var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
					errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
					errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
					resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
				}

				var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                        @"<" + ikAnswerType + @"/>", string.Empty, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty,
														result.AckCode.ToString(),
														errorMessageCode,
                                                        errorReasonCode,
                                                        resultText,
                                                        string.Empty, string.Empty, string.Empty, 0,
                                                        result.AcknowledgeTime ?? string.Empty,
                                                        MyEntIkAnswerAdapter.FormatReportSender(result.MedicalDoctorId, result.MedicalInstitutionId)
                                                        );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na zahtjev za preuzimanjem recepta sadrzanog u HRV-U prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnPrescriptionHRVResultNMW(object sender, EventArgs e) {
            // HRV prescription request result. The payload comes from ResultPayload and the time
            // from ResponseSendingTime, names shared with the referral and invoice result types.
            // An author string is built from Author and AuthorMedicalActivity.
            e.CheckNotNull(nameof(e));

            // Zaprimanje recepta od strane CEZIH-a
            var currentCezihAnswer = CezihAnswer.PreuzimanjeReceptaHRV;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IPrescriptionHRVRequestResult_NMW result = null;
			
			//preslikaj trenutni objekt u tip koji je akceptirao HC servis
			try {
				result = (HcService.IPrescriptionHRVRequestResult_NMW)e;
			}
			catch (Exception ex) {
				this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnPrescriptionHRVResultNMW)}", ex);
				return;
			}

			//primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
			try {
				string errorMessageCode = string.Empty;
				string errorReasonCode = string.Empty;
				string resultText = string.Empty;
				if (result.ErrorDetails != null) {
					var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
					errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
					errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
					resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
				}

				// The recipient uses RecipientMedicalInstitutionId rather than the
				// RecipientHealthcareOrganizationId of the encounter handlers. The author
				// attribute fills the tenth slot.
				var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
														 result.ResultPayload ?? string.Empty, // <PrescriptionHRVRequestTransmissionResponse>
														 string.Empty,
														 result.RequestId ?? string.Empty,
														 result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
														 errorReasonCode,
														 resultText,
														 MyEntIkAnswerAdapter.FormatAuthorAttribute(result.Author, result.AuthorMedicalActivity),
														 string.Empty, string.Empty, 0,
														 result.ResponseSendingTime ?? string.Empty,
														 MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientMedicalInstitutionId)
														 );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na prijem uputnice prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnPZZReferral2ResultNMW(object sender, EventArgs e) {
            // Primary-care referral result, published under UputnicaPutemHCAgenta2, with the same
            // mapping as the HRV prescription handler.
            e.CheckNotNull(nameof(e));

            //tekuci odgovor
            var currentCezihAnswer = CezihAnswer.UputnicaPutemHCAgenta2;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IPZZReferral2RequestResult_NMW result = null;
			
			//preslikaj trenutni objekt u tip koji je akceptirao HC servis
			try {
				result = (HcService.IPZZReferral2RequestResult_NMW)e;
			}
			catch (Exception ex) {
				this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnPZZReferral2ResultNMW)}", ex);
				return;
			}

			//primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
			try {
				string errorMessageCode = string.Empty;
				string errorReasonCode = string.Empty;
				string resultText = string.Empty;
				if (result.ErrorDetails != null) {
					var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
					errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
					errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
					resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
				}

				var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
														 result.ResultPayload ?? string.Empty, // <PZZReferralRequestTransmissionResponse> 
														 string.Empty,                          // enviroment name
														 result.RequestId ?? string.Empty, // requestId
														 result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(), errorMessageCode, errorReasonCode, resultText,
														 MyEntIkAnswerAdapter.FormatAuthorAttribute(result.Author, result.AuthorMedicalActivity), // author
														 string.Empty, string.Empty, 0,
														 result.ResponseSendingTime ?? string.Empty,
														 MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientMedicalInstitutionId)
														 );
								
				//posalji serijalizirani odgovor
				SendAnswerReceived(answerTransferData, ikAnswerType);
			}
			catch (Exception ex) {
				SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
			}
		}


		/// <summary>
		/// Odgovor koji Arhiva salje na slanje obavijesti o uputnici HZZO ustanovi koja provodi obradu prema CEZIH Arhivi;
		/// </summary>
		public void HCAgentOnRefferalToMedicalCommitteeReportCompleteNotificationNMW(object sender, EventArgs e) {
            // Completed notification for a referral to the medical committee. It uses the Result
            // payload, ResponseTime and FormatRecipient, as the home-care notifications do.
            e.CheckNotNull(nameof(e));

            // Obavijest o UPH obrascu
            var currentCezihAnswer = CezihAnswer.ObavijestOUputniciHZZO_potpuna;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IRefferalToMedicalCommitteeReportCompleteNotification_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.IRefferalToMedicalCommitteeReportCompleteNotification_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnRefferalToMedicalCommitteeReportCompleteNotificationNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.Result ?? string.Empty,
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, string.Empty, string.Empty, 0,
                                                         result.ResponseTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientHealthcareOrganizationId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na prijem obavijesti o uputnici HZZO ustanovi koja provodi obradu prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnRefferalToMedicalCommitteeReportPromiseNMW(object sender, EventArgs e) {
            // Promise counterpart published under PrimljenaObavijestOUputniciHZZO_upitna. Unlike
            // the home-care pair, the two referral notifications use different answer types.
            e.CheckNotNull(nameof(e));

            // Prijem obavijesti o UPH obrascu
            var currentCezihAnswer = CezihAnswer.PrimljenaObavijestOUputniciHZZO_upitna;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IRefferalToMedicalCommitteeReportPromise_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.IRefferalToMedicalCommitteeReportPromise_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnRefferalToMedicalCommitteeReportPromiseNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.Result ?? string.Empty,
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, string.Empty, string.Empty, 0,
                                                         result.ResponseTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientHealthcareOrganizationId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na slanje HZZO porukedetalji prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnSendInvoiceResultNMW(object sender, EventArgs e) {
            // Invoice result under OdgovorNaSlanjePorukeHZZO. It uses ResultPayload and
            // ResponseSendingTime like the referral handlers but attaches no author.
            e.CheckNotNull(nameof(e));

            // Slanje poruke prema HZZO
            var currentCezihAnswer = CezihAnswer.OdgovorNaSlanjePorukeHZZO;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.ISendInvoiceResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.ISendInvoiceResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnSendInvoiceResultNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResultPayload ?? string.Empty, // <SendInvoiceResult>

                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, string.Empty, string.Empty, 0,
                                                         result.ResponseSendingTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientMedicalInstitutionId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na obrazac ozbiljnih infekcija/događaja prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnSeriousInfectionEventReportResultNMW(object sender, EventArgs e) {
            // Serious infection or event report result, published under
            // OdgovorNaSlanjePrijaveNeuobicajenihProcjepljenja with the label element as answer
            // XML and FormatReportSender for the sender.
            e.CheckNotNull(nameof(e));

            //tekuci odgovor
            var currentCezihAnswer = CezihAnswer.OdgovorNaSlanjePrijaveNeuobicajenihProcjepljenja;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.ISeriousInfectionEventReportResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.ISeriousInfectionEventReportResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnSeriousInfectionEventReportResultNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                        @"<" + ikAnswerType + @"/>", string.Empty, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty,
														result.AckCode.ToString(),
														errorMessageCode,
                                                        errorReasonCode,
                                                        resultText,   
                                                        string.Empty, string.Empty, string.Empty, 0,
                                                        result.AcknowledgeTime ?? string.Empty,
                                                        MyEntIkAnswerAdapter.FormatReportSender(result.MedicalDoctorId, result.MedicalInstitutionId)
                                                        );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na izvjesca o bolovanju prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnSickleaveReportResultNMW(object sender, EventArgs e) {
            // Sick-leave report result, with the encounter-style mapping: ResponsePayload,
            // ResponseTime and FormatRecipient.
            e.CheckNotNull(nameof(e));

            // Unos izvjesca o bolovanju
            CezihAnswer currentCezihAnswer = CezihAnswer.OdgovorNaSlanjeObrasca_bolovanje;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.ISickleaveReportResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.ISickleaveReportResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnSickleaveReportResultNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResponsePayload ?? string.Empty, // <SickleaveReportTransmissionResponse>
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, string.Empty, string.Empty, 0,
                                                         result.ResponseTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientHealthcareOrganizationId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na trazenje uputnice prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnSKZZAndHOSReferral2ResultNMW(object sender, EventArgs e) {
            // Specialist and hospital referral result, with the same mapping as the HRV
            // prescription and primary-care referral handlers, under UputnicaPutemSKZZIBOLA2.
            e.CheckNotNull(nameof(e));

            //tekuci odgovor
            var currentCezihAnswer = CezihAnswer.UputnicaPutemSKZZIBOLA2;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.ISKZZAndHOSReferral2RequestResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.ISKZZAndHOSReferral2RequestResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnSKZZAndHOSReferral2ResultNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResultPayload ?? string.Empty, // <SKZZAndHOSReferral2RequestTransmissionResponse> 
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         MyEntIkAnswerAdapter.FormatAuthorAttribute(result.Author, result.AuthorMedicalActivity),
                                                         string.Empty, string.Empty, 0,
                                                         result.ResponseSendingTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientMedicalInstitutionId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na obrazac stornodetalji prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnStornoMessageResultNMW(object sender, EventArgs e) {
            // Storno result under OdgovorNaStornoObrasca. The result text and the empty slots
            // after it share one source line but keep the usual order.
            e.CheckNotNull(nameof(e));

            // Uspjesan storno poruke
            var currentCezihAnswer = CezihAnswer.OdgovorNaStornoObrasca;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IStornoMessageResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.IStornoMessageResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnStornoMessageResultNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResponsePayload ?? string.Empty,
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         result.ResponseId ?? string.Empty,
														 result.AckCode.ToString(),
														 errorMessageCode,
                                                         errorReasonCode,
                                                         resultText, string.Empty, string.Empty, string.Empty, 0,
                                                         result.ResponseTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientHealthcareOrganizationId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na podatke obrasca o neželjenim reakcijama ili nuspojavama cijepljenja prema CEZIH Arhivi;
        /// </summary>
        public void HCAgentOnUnwantedImmunizationSideEffectsReportResultNMW(object sender, EventArgs e) {
            // Unwanted immunization side-effect report result. Like the serious-infection handler,
            // it uses the label element "<OdgovorNaSlanjePrijaveZestokProcjepl/>" and
            // FormatReportSender.
            e.CheckNotNull(nameof(e));

            //tekuci odgovor
            var currentCezihAnswer = CezihAnswer.OdgovorNaSlanjePrijaveZestokProcjepl;
            var ikAnswerType = currentCezihAnswer.ToString();

            HcService.IUnwantedImmunizationReportResult_NMW result = null;

            //preslikaj trenutni objekt u tip koji je akceptirao HC servis
            try {
                result = (HcService.IUnwantedImmunizationReportResult_NMW)e;
            }
            catch (Exception ex) {
                this.Logger.LogException($"{nameof(CezihAnswerReceiverNMW)}.{nameof(HCAgentOnUnwantedImmunizationSideEffectsReportResultNMW)}", ex);
                return;
            }

            //primjeni serijalizaciju ODGOVORA NA ZAHTJEV servisa
            try {
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                       @"<" + ikAnswerType + @"/>", string.Empty, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty,
														result.AckCode.ToString(),
														errorMessageCode,
                                                        errorReasonCode,
                                                        resultText,                                                  
                                                        string.Empty, string.Empty, string.Empty, 0, 
                                                        result.AcknowledgeTime ?? string.Empty,
                                                        MyEntIkAnswerAdapter.FormatReportSender(result.MedicalDoctorId, result.MedicalInstitutionId)
                                                        );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);
            }
            catch (Exception ex) {
                SendCezihAnswerReceiveException(ikAnswerType, result.RequestId ?? string.Empty, result.ResponseId ?? string.Empty, ex);
            }
        }

        #endregion

        #region Application logic methods

        /// <summary>
        /// Odgovor koji Arhiva salje na zahtjev za preuzimanjem recepta sadrzanog u HRV-U prema CEZIH Arhivi;
        /// </summary>
        public string OdgovorNaZahtjevZaPreuzimanjeReceptHRVNMW(ICezihMessageEntity msg, HcService.ITakeoverPrescriptionHRVResult_NMW result, Func<string, bool> afterSendAction) {
            //Sanity tests
            msg.CheckNotNull(nameof(msg));
            // Unlike the event handlers, this method is called directly with the sent message and
            // the result it got back. It returns result.RequestId on success and an empty string
            // on any rejection or failure. afterSendAction receives that RequestId before the
            // answer is published.
            afterSendAction.CheckNotNull(nameof(afterSendAction));

            // Zaprimanje recepta od strane CEZIH-a
            var currentCezihAnswer = CezihAnswer.PreuzimanjeReceptaHVZ;
            var ikAnswerType = currentCezihAnswer.ToString();
            // Computed before the try, using result?.RequestId, so it exists even when result is
            // null. FormatRequestId receives that id (empty for a null result) and msg.ServerId,
            // and its value labels every exception report in this method.
            var ikMessageId = MyEntIkAnswerAdapter.FormatRequestId(result?.RequestId ?? string.Empty, msg.ServerId);

            try {
                //prekini ako je odgovor null
                var payload = msg.Xml;
                // The checks run in order: null result, blank ResultPayload, blank RequestId. Each
                // one reports an exception that quotes the sent message's XML value and returns an
                // empty string, and afterSendAction is not called in any of these cases.
                if (result == null) {
                    SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, string.Empty, new CytaviaException($"{ikAnswerType} {ikMessageId}: result is null for: {payload.Value}"));
                    return string.Empty;
                }

                //prekini ako je payload odgovora prazan
                if (string.IsNullOrWhiteSpace(result.ResultPayload)) {
                    // An empty payload is rejected even when RequestId is present, so a successful
                    // takeover must carry content.
                    SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, result.ResponseId ?? string.Empty, new CytaviaException($"{ikAnswerType} {ikMessageId}: result.ResultPayload is empty for: {payload.Value}"));
                    return string.Empty;
                }

                //prekini ako je result.RequestId prazan
                if (string.IsNullOrWhiteSpace(result.RequestId)) {
                    // A blank RequestId is rejected before it can reach afterSendAction, because
                    // RequestId is what this method hands back and returns.
                    SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, result.ResponseId ?? string.Empty, new CytaviaException($"{ikAnswerType} {ikMessageId}: result.RequestId is empty for: {payload.Value}"));
                    return string.Empty;
                }

                //update IkMessageId: IK<->CEZIH odgovor sadrzi EVENT id; zato umetni taj ID u IK poruki
                afterSendAction(result.RequestId);

                //koristi koliko je moguce response id sa CEZIH HC-a
                string ikAnswerId = result.ResponseId;
                // By this point afterSendAction has already run with RequestId, and its bool
                // result is not used. If anything below throws, the method still returns empty
                // even though the caller has been updated. A blank ResponseId becomes a new GUID
                // string, as in HCAgentOnEndSendRequest.
                if (string.IsNullOrWhiteSpace(ikAnswerId)) {
                    ikAnswerId = Guid.NewGuid().ToString();
                }

                //
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                // Published under PreuzimanjeReceptaHVZ. The answer id is the checked ikAnswerId
                // rather than the raw ResponseId, and msg.ServerId and msg.MessageFlags fill the
                // server-id and flags slots that the event handlers leave empty.
                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResultPayload ?? string.Empty, // <PrescriptionHRVRequestTransmissionResponse>
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         ikAnswerId,
                                                         result.AckCode.ToString(),
                                                         errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                        string.Empty, msg.ServerId, msg.MessageFlags, 0,
                                                        result.ResponseSendingTime ?? string.Empty,
                                                        MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientMedicalInstitutionId)
                                                        );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);

                //-
                return result.RequestId;

            }
            catch (Exception ex) {
                // The catch reports under the formatted ikMessageId rather than the raw RequestId,
                // then falls through to return an empty string.
                this.SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, result.ResponseId ?? string.Empty, ex);
            }

            // Reached only after an exception; every successful path returns inside the try.
            return string.Empty;
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na zahtjev za preuzimanjem uputnice za specijalisticku ili bolnicku zdravstvenu zastitu prema CEZIH Arhivi;
        /// </summary>
        public string OdgovorNaZahtjevZaPreuzimanjeSKZZIBOLUputnica2NMW(ICezihMessageEntity msg, HcService.ITakeoverSKZZAndHOSReferral2Result_NMW result, Func<string, bool> afterSendAction) {
            //Sanity tests
            msg.CheckNotNull(nameof(msg));
            // Referral takeover, with the same validation sequence, afterSendAction order and
            // return rules as the prescription takeover above, published under
            // UputnicaPutemSKZZIBOLA2New.
            afterSendAction.CheckNotNull(nameof(afterSendAction));

            // Zaprimanje uputnice od strane CEZIH-a
            var currentCezihAnswer = CezihAnswer.UputnicaPutemSKZZIBOLA2New;
            var ikAnswerType = currentCezihAnswer.ToString();
            // Built before the try for the same reason as in the prescription takeover: the
            // null-result report still needs a formatted id.
            var ikMessageId = MyEntIkAnswerAdapter.FormatRequestId(result?.RequestId ?? string.Empty, msg.ServerId);

            try {
                //prekini ako je odgovor null
                var payload = msg.Xml;
                if (result == null) {
                    SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, string.Empty, new CytaviaException($"{ikAnswerType} {ikMessageId}: result is null for: {payload.Value}"));
                    return string.Empty;
                }

                //prekini ako je payload odgovora prazan
                if (string.IsNullOrWhiteSpace(result.ResultPayload)) {
                    SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, result.ResponseId ?? string.Empty, new CytaviaException($"{ikAnswerType} {ikMessageId}: result.ResultPayload is empty for: {payload.Value}"));
                    return string.Empty;
                }

                //prekini ako je result.RequestId prazan
                if (string.IsNullOrWhiteSpace(result.RequestId)) {
                    SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, result.ResponseId ?? string.Empty, new CytaviaException($"{ikAnswerType} {ikMessageId}: result.RequestId is empty for: {payload.Value}"));
                    return string.Empty;
                }

                //update IkMessageId: IK<->CEZIH odgovor sadrzi EVENT id; zato umetni taj ID u IK poruki
                afterSendAction(result.RequestId);

                //koristi koliko je moguce response id sa CEZIH HC-a
                string ikAnswerId = result.ResponseId;
                if (string.IsNullOrWhiteSpace(ikAnswerId)) {
                    ikAnswerId = Guid.NewGuid().ToString();
                }

                //
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                // Same slot mapping as the prescription takeover. No author is attached, and
                // server id and flags come from msg.
                var answerTransferData = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResultPayload ?? string.Empty,
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         ikAnswerId,
                                                         result.AckCode.ToString(),
                                                         errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, msg.ServerId, msg.MessageFlags, 0,
                                                         result.ResponseSendingTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientMedicalInstitutionId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferData, ikAnswerType);

                //-
                return result.RequestId;

            }
            catch (Exception ex) {
                this.SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, result.ResponseId ?? string.Empty, ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Odgovor koji Arhiva salje na zahtjev za pretragu/dohvat uputnica za specijalisticku ili bolnicku zdravstvenu zastitu prema CEZIH Arhivi;
        /// </summary>
        public string OdgovorNaZahtjevZaSKZZIBOLUputnica2NMW(ICezihMessageEntity msg, HcService.IRetrieveSKZZAndHOSReferral2RequestResult_NMW result, Func<string, bool> afterSendAction) {
            //Sanity tests
            msg.CheckNotNull(nameof(msg));
            // Referral search and retrieval. Result and RequestId are checked, but an empty
            // ResultPayload is accepted. When structured referral details are present they are
            // serialized to JSON and sent alongside the XML; otherwise a plain answer is sent, as
            // in the takeover methods.
            afterSendAction.CheckNotNull(nameof(afterSendAction));

            // Zaprimanje uputnica od strane CEZIH-a
            var currentCezihAnswer = CezihAnswer.UputnicaPutemSKZZIBOLA2Get;
            var ikAnswerType = currentCezihAnswer.ToString();
            var ikMessageId = MyEntIkAnswerAdapter.FormatRequestId(result?.RequestId ?? string.Empty, msg.ServerId);

            try {
                //prekini ako je odgovor null
                var payload = msg.Xml;
                // Here and in the nested catch below, the response id is left empty in the report.
                if (result == null) {
                    SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, string.Empty, new CytaviaException($"{ikAnswerType} {ikMessageId}: result is null for: {payload.Value}"));
                    return string.Empty;
                }

                //prekini ako je result.RequestId prazan
                if (string.IsNullOrWhiteSpace(result.RequestId)) {
                    SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, result.ResponseId ?? string.Empty, new CytaviaException($"{ikAnswerType} {ikMessageId}: result.RequestId is empty for: {payload.Value}"));
                    return string.Empty;
                }

                //update IkMessageId: IK<->CEZIH odgovor sadrzi EVENT id; zato umetni taj ID u IK poruki
                afterSendAction(result.RequestId);

                //koristi koliko je moguce response id sa CEZIH HC-a
                string ikAnswerId = result.ResponseId;
                // Computed before the referral loop because every referral record embeds this id.
                if (string.IsNullOrWhiteSpace(ikAnswerId)) {
                    ikAnswerId = Guid.NewGuid().ToString();
                }

                //
                string errorMessageCode = string.Empty;
                string errorReasonCode = string.Empty;
                string resultText = string.Empty;
                if (result.ErrorDetails != null) {
                    var errorDetailList = new List<IErrorDetails>(result.ErrorDetails);
                    errorMessageCode = MyEntIkAnswerAdapter.FormatMessageTypeCode(errorDetailList);
                    errorReasonCode = MyEntIkAnswerAdapter.FormatReasonCode(errorDetailList);
                    resultText = MyEntIkAnswerAdapter.FormatTextDetails(errorDetailList);
                }

                /*
                Individual referrals can be specified in repeated <SKZZAndHOSReferral2> elements.
                */
                if (result.SKZZAndHOSReferrals2Info != null) {
                    // Structured referral info is optional. When it or its request array is null,
                    // control falls through to the plain answer after this block.
                    HcService.ISKZZAndHOSReferrals2Info referralsInfo = result.SKZZAndHOSReferrals2Info;
                    HcService.ISKZZAndHOSReferral2Request[] referralRequests;
                    // Reading SKZZAndHOSReferral2Requests has its own try, so a failure there
                    // returns at once with an empty response id instead of reaching the outer
                    // catch, which would attach result.ResponseId.
                    try {
                        referralRequests = referralsInfo.SKZZAndHOSReferral2Requests;
                    }
                    catch (Exception exNested) {
                        this.SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, string.Empty, exNested); // nema responseId ovdje
                        return string.Empty;
                    }

                    // With a request array present, the JSON-carrying answer is sent and the
                    // method returns inside this branch. The plain answer below is built only when
                    // the branch is skipped.
                    if (referralRequests != null) {

                        //
                        ISkzzReferralTransferData[] skzzReferralTransferData = new CezihContracts.EntIk.SkzzReferralTransferData[referralRequests.Length];
                        // One transfer record is created per referral, in array order. A null
                        // entry still produces a record, filled with empty strings from the ?. and
                        // ?? chains.
                        for (int i = 0; i < referralRequests.Length; i++) {
                            var referralData = referralRequests[i];

                            //
                            var referralAuthor = referralData?.Author;
                            var referralAuthorOrganization = referralData?.Author?.HCOrganization;

                            //
                            var referralOverseerId = referralData?.OverseerId ?? string.Empty;
                            // The literal text "null" is treated like a blank overseer id, so
                            // "null", "", "   " and null all end up as an empty string.
                            if (string.IsNullOrWhiteSpace(referralOverseerId) || referralOverseerId == "null") {
                                referralOverseerId = string.Empty;
                            }

                            // Every referral record carries the same ikAnswerId, which links it to
                            // the enclosing answer. overseerType and RoleCode go through ?. and
                            // ToString without ??, so they come out null rather than empty when
                            // the referral or its author is missing.
                            skzzReferralTransferData[i] = new CezihContracts.EntIk.SkzzReferralTransferData(
                                ikAnswerId,
                                referralData?.MedicalActivity ?? string.Empty, referralOverseerId,
                                referralData?.overseerType.ToString(),                       // overseerType
                                referralData?.RequestId ?? string.Empty,                     // referralRequestId
                                referralData?.SKZZAndHOSReferral2Payload ?? string.Empty,    // referralPayload <SKZZAndHOSReferral2>

                                referralAuthor?.FirstName ?? string.Empty,
                                referralAuthor?.LastName ?? string.Empty,
                                referralAuthor?.MedicalTeamId ?? string.Empty,
                                referralAuthor?.RoleCode.ToString(),
                                referralAuthor?.InstanceIdentifier ?? string.Empty,
                                referralAuthor?.TelecommunicationAddress ?? string.Empty,
                                referralAuthor?.Address?.City ?? string.Empty,
                                referralAuthor?.Address?.PostalCode ?? string.Empty,
                                referralAuthor?.Address?.StreetName ?? string.Empty,
                                referralAuthor?.Address?.HouseNumber ?? string.Empty,
                                referralAuthor?.Address?.Country ?? string.Empty,

                                referralAuthorOrganization?.OrganizationName ?? string.Empty,
                                referralAuthorOrganization?.InstanceIdentifier ?? string.Empty,
                                referralAuthorOrganization?.InstanceIdentifierExt ?? string.Empty,
                                referralAuthorOrganization?.TelecommunicationAddress ?? string.Empty,
                                referralAuthorOrganization?.Address?.City ?? string.Empty,
                                referralAuthorOrganization?.Address?.PostalCode ?? string.Empty,
                                referralAuthorOrganization?.Address?.StreetName ?? string.Empty,
                                referralAuthorOrganization?.Address?.HouseNumber ?? string.Empty,
                                referralAuthorOrganization?.Address?.Country ?? string.Empty
                            );
                        }

                        //
                        var answerTransferData = MakeOdgovorNaZahtjevZaSKZZIBOLUputnica2(result.RequestId ?? string.Empty,
                                ikAnswerId,
                                result.ResultPayload ?? string.Empty, skzzReferralTransferData,
                                result.AckCode.ToString(), errorMessageCode, errorReasonCode, resultText,
                                string.Empty, msg.ServerId, msg.MessageFlags, result.ResponseSendingTime ?? string.Empty,
                                MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientMedicalInstitutionId)
                            );

                        //posalji serijalizirani odgovor
                        SendAnswerReceived(answerTransferData, ikAnswerType);

                        //-
                        return result.RequestId;
                    }
                }

                //
                var answerTransferDataOld = new AnswerTransferData((int)currentCezihAnswer,
                                                         result.ResultPayload ?? string.Empty,
                                                         string.Empty,
                                                         result.RequestId ?? string.Empty,
                                                         ikAnswerId,
                                                         result.AckCode.ToString(),
                                                         errorMessageCode,
                                                         errorReasonCode,
                                                         resultText,
                                                         string.Empty, msg.ServerId, msg.MessageFlags, 0,
                                                         result.ResponseSendingTime ?? string.Empty,
                                                         MyEntIkAnswerAdapter.FormatRecipient(result.RecipientID, result.RecipientFirstName, result.RecipientLastName, result.RecipientMedicalInstitutionId)
                                                         );

                //posalji serijalizirani odgovor
                SendAnswerReceived(answerTransferDataOld, ikAnswerType);

                //-
                return result.RequestId;

            }
            catch (Exception ex) {
                // Exceptions from building records, serializing or publishing end up here, after
                // afterSendAction has already run.
                this.SendCezihAnswerReceiveException(ikAnswerType, ikMessageId, result.ResponseId ?? string.Empty, ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the answer for referral retrieval. The referral records are serialized with
        /// Json.NET into a JSON array placed in the second payload slot beside the XML. The answer
        /// type is fixed to UputnicaPutemSKZZIBOLA2Get regardless of the caller. Example: two
        /// referrals become a JSON array of two objects, each holding that record's public members.
        /// </summary>
        private static IAnswerTransferData MakeOdgovorNaZahtjevZaSKZZIBOLUputnica2(string ikMessageId, string ikAnswerId,
                string answerXml,                //payload odgovora <TakeoverSKZZAndHOSReferral2RequestTransmissionResponse> SKZZAndHOSReferrals2Info in wrapper that is transferred to the GetSKZZAndHOSReferral2WebService
                ISkzzReferralTransferData[] answerData,
                string ackCode, string messageTypeCode, string reasonCode, string resultText,
                string author, string serverId, string answerFlags, string responseTime, string recipient) {

            //IAnswerTransferData
            string ikPayloadString = JsonConvert.SerializeObject(answerData);

            // The numeric slot is zero here as in the handlers. Server id and flags are whatever
            // the caller passed from its message.
            return new AnswerTransferData((int)CezihAnswer.UputnicaPutemSKZZIBOLA2Get,
                answerXml, ikPayloadString,
                ikMessageId, ikAnswerId,
                ackCode, messageTypeCode, reasonCode, resultText,
                author, serverId, answerFlags, 0,
                responseTime, recipient);
        }
		#endregion
	}
}
