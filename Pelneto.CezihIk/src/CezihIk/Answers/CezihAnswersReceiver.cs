/*
 * Declares three public contracts for answer handling, as declarations only. The first is a set of
 * callbacks, one for each kind of result, promise or notification. The second is a helper that
 * takes a message entity, a typed result and a post-send callback and returns a string. The third
 * is an adapter that turns providers, error lists, recipients and request ids into strings.
 */
using System;
using System.Collections.Generic;

using CezihContracts.Entity;

using com.ericsson.healthcare;

namespace CezihIk.Answers
{
  #region Interfaces

  /// <summary>
  /// Every member takes (Object, EventArgs) and returns void, so each one fits an EventHandler
  /// delegate. Data beyond EventArgs reaches an implementer only by casting e.
  /// </summary>
  public interface IHCAgentAnswersNMW
  {
    void HCAgentOnPrescriptionHRVResultNMW(Object sender, EventArgs e);
    void HCAgentOnPZZReferral2ResultNMW(Object sender, EventArgs e);
    void HCAgentOnSKZZAndHOSReferral2ResultNMW(Object sender, EventArgs e);
    void HCAgentOnDentistInsuranceCompanyEncounterResultNMW(Object sender, EventArgs e);
    void HCAgentOnGPInsuranceCompanyEncounterResultNMW(Object sender, EventArgs e);
    void HCAgentOnGynecologistInsuranceCompanyEncounterResultNMW(Object sender, EventArgs e);
    void HCAgentOnPediatricianInsuranceCompanyEncounterResultNMW(Object sender, EventArgs e);
    void HCAgentOnInjuryAndIllnessReportResultNMW(Object sender, EventArgs e);
    void HCAgentOnMalignousIllnessReportResultNMW(Object sender, EventArgs e);
    void HCAgentOnPompidouReportResultNMW(Object sender, EventArgs e);
    void HCAgentOnSendInvoiceResultNMW(Object sender, EventArgs e);
    void HCAgentOnSeriousInfectionEventReportResultNMW(Object sender, EventArgs e);
    void HCAgentOnSickleaveReportResultNMW(Object sender, EventArgs e);
    void HCAgentOnStornoMessageResultNMW(Object sender, EventArgs e);
    void HCAgentOnUnwantedImmunizationSideEffectsReportResultNMW(Object sender, EventArgs e);
    void HCAgentOnCommunicationMessageResult(Object sender, EventArgs e);
    void HCAgentOnRefferalToMedicalCommitteeReportPromiseNMW(Object sender, EventArgs e);
    void HCAgentOnRefferalToMedicalCommitteeReportCompleteNotificationNMW(Object sender, EventArgs e);
    void HCAgentOnPatientCareProvisionPromiseNMW(Object sender, EventArgs e);
    void HCAgentOnPatientCareProvisionCompleteNotificationNMW(Object sender, EventArgs e);
    void HCAgentOnCommunicationMessageRequestFromG1(Object sender, EventArgs e);
    void HCAgentOnEndSendRequest(Object sender, EventArgs e);
    void HCAgentOnPatientInformationResult(Object sender, EventArgs e);

  }

  /// <summary>
  /// Each method pairs a message entity with its own result type and returns a string. The
  /// Func&lt;string, bool&gt; lets the caller run its own step on a string and report success or
  /// failure.
  /// </summary>
  public interface ICezihAnswerHelperNMW
  {
    string OdgovorNaZahtjevZaPreuzimanjeReceptHRVNMW(ICezihMessageEntity msg, ITakeoverPrescriptionHRVResult_NMW result, Func<string, bool> afterSendAction);
    string OdgovorNaZahtjevZaPreuzimanjeSKZZIBOLUputnica2NMW(ICezihMessageEntity msg, ITakeoverSKZZAndHOSReferral2Result_NMW result, Func<string, bool> afterSendAction);
    string OdgovorNaZahtjevZaSKZZIBOLUputnica2NMW(ICezihMessageEntity msg, IRetrieveSKZZAndHOSReferral2RequestResult_NMW result, Func<string, bool> afterSendAction);
  }

  /// <summary>
  /// Every member returns a string, so callers get formatted text rather than structured values.
  /// </summary>
  public interface IEntIkAnswerAdapter
  {
    string FormatAuthorAttribute(IHCProvider autor, string medicalActivity);
    /// <summary>
    /// These three formatters take the same List&lt;IErrorDetails&gt;, so one error list can feed
    /// all of them.
    /// </summary>
    string FormatMessageTypeCode(List<IErrorDetails> errorList);
    string FormatReasonCode(List<IErrorDetails> errorList);
    string FormatTextDetails(List<IErrorDetails> errorList);
    string FormatRecipient(string id, string firstName, string lastName, string medicalInstitutionId);
    string FormatRecipients(IInformationRecipientData[] informationRecipients);
    string FormatReportSender(string id, string medicalInstitutionId);
    string FormatRequestId(string id, string serverId);
  }
  #endregion

}
