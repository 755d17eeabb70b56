// Stand-in for the CEZIH integration component (HCAgent): its service addresses and result events.
using System;

namespace com.ericsson.healthcare
{
    public partial class HCAgent
    {
        /// <summary>
        /// Plain auto-properties and field-like events. Each property only holds a service address:
        /// a Send* or Accept call in HCAgent stores it as its message's Url, and Reachable tries
        /// it. Each event is raised only when SendPollRequest finds it by name. The name is also
        /// written to the storage file, so renaming an event strands the messages saved under its
        /// old name.
        /// </summary>
        public string AccountingWebService_NMW_Url { get; set; }
        public string CompletedTransactionsWebService_NMW_Url { get; set; }
        public string InjuryAndIllnessReport_NMW_Url { get; set; }
        public string MalignousIllnessReport_NMW_Url { get; set; }
        public string PatientCareProvisionReport_NMW_Url { get; set; }
        public string PompidouReport_NMW_Url { get; set; }
        public string RefferalToMedicalCommitteeReport_NMW_Url { get; set; }
        public string SeriousInfectionNotification_NMW_Url { get; set; }
        public string UnwantedImmunizationSideEffectsReport_NMW_Url { get; set; }
        public string PrescriptionHRV_NMW_Url { get; set; }
        public string StornoMessage_NMW_Url { get; set; }
        public string PZZReferral2_NMW_Url { get; set; }
        public string PZZReferral2SampleInformation_NMW_Url { get; set; }
        public string SickleaveReport_NMW_Url { get; set; }
        public string GPInsuranceCompanyEncounterReport_NMW_Url { get; set; }
        public string DentistInsuranceCompanyEncounterReport_NMW_Url { get; set; }
        public string PediatricianInsuranceCompanyEncounterReport_NMW_Url { get; set; }
        public string GynecologistInsuranceCompanyEncounterReport_NMW_Url { get; set; }
        public string SKZZAndHOSReferral2_NMW_Url { get; set; }
        public string SKZZAndHOSReferral2Response_NMW_Url { get; set; }
        public string TakeoverSKZZAndHOSReferral2_NMW_Url { get; set; }
        public string RetrieveSKZZAndHOSReferral2_NMW_Url { get; set; }
        public string TakeoverPrescriptionHRV_NMW_Url { get; set; }
        public string PrescriptionHRVResponse_NMW_Url { get; set; }
        public string PrescriptionHRV_HIReport_NMW_Url { get; set; }
        public string PZZReferral2Response_NMW_Url { get; set; }
        public string RetrievePrescriptionHRV_NMW_Url { get; set; }
        public string RetrievePZZReferral2_NMW_Url { get; set; }
        public string TakeoverPZZReferral2_NMW_Url { get; set; }
        public string CommunicationMessageUrl { get; set; }
        public string MedicalAidRequestUrl { get; set; }
        public string RetrieveMedicalAidUrl { get; set; }
        public string TakeoverMedicalAidUrl { get; set; }
        public string MedicalAidDeliveryUrl { get; set; }
        public string PhysicalTherapyRequestUrl { get; set; }
        public string PhysicalTherapyRetrieveUrl { get; set; }
        public string PhysicalTherapyResultUrl { get; set; }
        public string HomeHealthCareRequestUrl { get; set; }
        public string HomeHealthCareResultUrl { get; set; }
        public string HomeHealthCareRetrieveUrl { get; set; }
        public string HomeHealthCareTakeoverUrl { get; set; }
        /// <summary>
        /// These must stay field-like, because SendPollRequest reads the compiler's private backing
        /// field of the same name by reflection. An event with its own add and remove accessors
        /// would find no field there and would never be raised.
        /// </summary>
        public event EventHandler OnPrescriptionHRVResult_NMW;
        public event EventHandler OnPZZReferral2Result_NMW;
        public event EventHandler OnSKZZAndHOSReferral2Result_NMW;
        public event EventHandler OnDentistInsuranceCompanyEncounterResult_NMW;
        public event EventHandler OnGPInsuranceCompanyEncounterResult_NMW;
        public event EventHandler OnGynecologistInsuranceCompanyEncounterResult_NMW;
        public event EventHandler OnPediatricianInsuranceCompanyEncounterResult_NMW;
        public event EventHandler OnInjuryAndIllnessReportResult_NMW;
        public event EventHandler OnMalignousIllnessReportResult_NMW;
        public event EventHandler OnPompidouReportResult_NMW;
        public event EventHandler OnSendInvoiceResult_NMW;
        public event EventHandler OnSeriousInfectionEventReportResult_NMW;
        public event EventHandler OnSickleaveReportResult_NMW;
        public event EventHandler OnStornoMessageResult_NMW;
        public event EventHandler OnUnwantedImmunizationSideEffectsReportResult_NMW;
        public event EventHandler OnCommunicationMessageResult;
        public event EventHandler OnRefferalToMedicalCommitteeReportPromise_NMW;
        public event EventHandler OnRefferalToMedicalCommitteeReportCompleteNotification_NMW;
        public event EventHandler OnPatientCareProvisionPromise_NMW;
        public event EventHandler OnPatientCareProvisionCompleteNotification_NMW;
        public event EventHandler OnCommunicationMessageRequestFromG1;
        public event EventHandler OnEndSendRequest;
        public event EventHandler OnPatientInformationResult;
        public event EventHandler OnMedicalAidApproval;
        public event EventHandler OnMedicalAidDelivery;
        public event EventHandler OnPhysicalTherapyApproval;
        public event EventHandler OnPhysicalTherapyResult;
        public event EventHandler OnHomeHealthCareResult;
    }
}
