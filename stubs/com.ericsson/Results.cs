// Stand-in for the CEZIH integration component (HCAgent): one answer object that carries every
// field the component's answer interfaces name; the agent fills the ones of the answer it gives.
using System;

namespace com.ericsson.healthcare
{
    public class Address : IAddress { public string City { get; set; } public string Country { get; set; } public string HouseNumber { get; set; } public string PostalCode { get; set; } public string StreetName { get; set; } public override string ToString() => $"{StreetName} {HouseNumber}, {PostalCode} {City}"; }
    public class HCOrganization : IHCOrganization
    {
        public IAddress Address { get; } = new Address();
        public string InstanceIdentifier { get; set; }
        public string InstanceIdentifierExt { get; set; }
        public string OrganizationName { get; set; }
        public string TelecommunicationAddress { get; set; }
        public string UniqueIdentifier { get; set; }
        public string UniqueIdentifierExt { get; set; }
    }
    public class HCProvider : IHCProvider
    {
        public IAddress Address { get; } = new Address();
        public IHCOrganization HCOrganization { get; } = new HCOrganization();
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MedicalTeamId { get; set; }
        public RoleCode RoleCode { get; set; }
        public string InstanceIdentifier { get; set; }
        public string UniqueIdentifier { get; set; }
        public string TelecommunicationAddress { get; set; }
    }
    public class ApplicationInfo { public string UniqueIdentifier { get; set; } public string TelecommunicationAddress { get; set; } }
    public class ErrorDetails : IErrorDetails { public MessageTypeCode MessageTypeCode { get; set; } public ReasonCode ReasonCode { get; set; } public string Text { get; set; } public string TextDetails { get; set; } }
    public class CreateMessageResponse : ICreateMessageResponse { public string MessageId { get; set; } public byte[] MessageHash { get; set; } }
    public class StoredMessage { public string MessageId { get; set; } public DateTime CreatedTime { get; set; } }
    public class StorageInfo { public int MessageCount => MessageList.Length; public StoredMessage[] MessageList { get; set; } }

    public class HCAgentAlarm : EventArgs, IHCAgentAlarm
    {
        public HCAgentAlarmCode Code { get; set; }
        public string Reason { get; set; }
        public string RecommendedAction { get; set; }
        public DateTime AlarmDateTime { get; set; } = DateTime.Now;
        public Exception OccuredException { get; set; }
    }

    public class AcceptAcknowledge : IPrescriptionHRVAcceptAcknowledge, IPZZReferral2AcceptAcknowledge, ISKZZAndHOSReferral2AcceptAcknowledge
    {
        public string RequestId { get; set; }
        public Exception ThrownException { get; set; }
        public IEndSendRequest Response { get; set; }
    }

    public class HCResult : EventArgs,
        IDentistInsuranceCompanyEncounterReportResult_NMW, IGPInsuranceCompanyEncounterReportResult_NMW,
        IGynecologistInsuranceCompanyEncounterReportResult_NMW, IPediatricianInsuranceCompanyEncounterReportResult_NMW,
        ISickleaveReportResult_NMW, IStornoMessageResult_NMW, ICommunicationMessageResponse,
        IRefferalToMedicalCommitteeReportPromise_NMW, IRefferalToMedicalCommitteeReportCompleteNotification_NMW,
        IPatientCareProvisionReportPromise_NMW, IPatientCareProvisionReportCompleteNotification_NMW,
        IMalignousIllnessReportResult_NMW, IPompidouReportResult_NMW, ISeriousInfectionEventReportResult_NMW,
        IUnwantedImmunizationReportResult_NMW, IInjuryAndIllnessReportResult_NMW,
        IPrescriptionHRVRequestResult_NMW, IPZZReferral2RequestResult_NMW, ISKZZAndHOSReferral2RequestResult_NMW,
        ISendInvoiceResult_NMW, ITakeoverPrescriptionHRVResult_NMW, ITakeoverSKZZAndHOSReferral2Result_NMW,
        IRetrieveMedicalAidApproval, IMedicalAidApproval, IRetrieveSKZZAndHOSReferral2RequestResult_NMW,
        IPhysicalTherapyApproval, IPhysicalTherapyRetrieveResult, IHomeHealthCareRequest, IHomeHealthCareRetrieveResult,
        IPhysicalTherapyResult, IHomeHealthCareResult, IMedicalAidDelivery, ICommunicationMessageRequest, IPersonRegistryResult,
        ISKZZAndHOSReferrals2Info, IPhysicalTherapyApprovalsInfo, IHomeHealthCareRequestsInfo
    {
        public string RequestId { get; set; }
        public string ResponseId { get; set; } = Guid.NewGuid().ToString();
        public AckCode AckCode { get; set; }
        public IErrorDetails[] ErrorDetails { get; set; }
        public MessageTypeCode MessageTypeCode { get; set; }
        public ReasonCode ReasonCode { get; set; }
        public string Text { get; set; }
        public string TextDetails { get; set; }
        public string RecipientFirstName { get; set; }
        public string RecipientLastName { get; set; }
        public string RecipientID { get; set; }
        public string RecipientHealthcareOrganizationId { get; set; }
        public string RecipientMedicalInstitutionId { get; set; }
        public string ResponseTime { get; set; }
        public string ResponseSendingTime { get; set; }
        public string AcknowledgeTime { get; set; }
        public string ResponsePayload { get; set; }
        public string ResultPayload { get; set; }
        public string Payload { get; set; }
        public string Result { get; set; }
        public string[] Results { get; set; }
        public string MedicalDoctorId { get; set; }
        public string MedicalDoctorFirstName { get; set; }
        public string MedicalDoctorLastName { get; set; }
        public string MedicalInstitutionId { get; set; }
        public IHCProvider Author { get; set; }
        public string AuthorMedicalActivity { get; set; }
        public string MedicalActivity { get; set; }
        public IInformationRecipientData[] InformationRecipients { get; set; } = new IInformationRecipientData[0];
        public ISKZZAndHOSReferrals2Info SKZZAndHOSReferrals2Info => this;
        public ISKZZAndHOSReferral2Request[] SKZZAndHOSReferral2Requests { get; set; } = new ISKZZAndHOSReferral2Request[0];
        public IPhysicalTherapyApprovalsInfo PhysicalTherapyApprovalInfo => this;
        public IPhysicalTherapyApproval[] PhysicalTherapyApproval { get; set; } = new IPhysicalTherapyApproval[0];
        public IHomeHealthCareRequestsInfo HomeHealthCareRequestsInfo => this;
        public IHomeHealthCareRequest[] HomeHealthCareRequest { get; set; } = new IHomeHealthCareRequest[0];
    }
}
