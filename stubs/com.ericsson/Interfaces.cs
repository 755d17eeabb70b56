// Stand-in for the CEZIH integration component (HCAgent): the interfaces Pelneto.CezihIk reads or implements.
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace com.ericsson.healthcare
{
    public interface IAddress { string City { get; set; } string Country { get; set; } string HouseNumber { get; set; } string PostalCode { get; set; } string StreetName { get; set; } }
    public interface IHCOrganization
    {
        IAddress Address { get; }
        string InstanceIdentifier { get; set; }
        string InstanceIdentifierExt { get; set; }
        string OrganizationName { get; set; }
        string TelecommunicationAddress { get; set; }
        string UniqueIdentifier { get; set; }
        string UniqueIdentifierExt { get; set; }
    }
    public interface IHCProvider
    {
        IAddress Address { get; }
        IHCOrganization HCOrganization { get; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string MedicalTeamId { get; set; }
        RoleCode RoleCode { get; set; }
        string InstanceIdentifier { get; set; }
        string UniqueIdentifier { get; set; }
        string TelecommunicationAddress { get; set; }
    }
    public interface IErrorDetails { MessageTypeCode MessageTypeCode { get; } ReasonCode ReasonCode { get; } string Text { get; } string TextDetails { get; } }
    public interface IGuardian { string Name { get; set; } string LastName { get; set; } string PersonIdentifier { get; set; } }
    public interface IInformationRecipientData { string FirstName { get; set; } string LastName { get; set; } string InstanceIdentifier { get; set; } string GroupIdInstance { get; set; } string PractitionerOID { get; set; } }
    public interface ICreateMessageResponse { string MessageId { get; } byte[] MessageHash { get; } }

    public interface IHCAgentAlarm { HCAgentAlarmCode Code { get; } string Reason { get; } string RecommendedAction { get; } DateTime AlarmDateTime { get; } Exception OccuredException { get; } }

    /// <summary>What every answer of the component carries.</summary>
    public interface IHCResult
    {
        string RequestId { get; }
        string ResponseId { get; }
        AckCode AckCode { get; }
        IErrorDetails[] ErrorDetails { get; }
    }
    public interface IRecipientResult : IHCResult { string RecipientFirstName { get; } string RecipientLastName { get; } string RecipientID { get; } }
    public interface IOrganizationRecipientResult : IRecipientResult { string RecipientHealthcareOrganizationId { get; } string ResponseTime { get; } }
    public interface IPayloadRecipientResult : IOrganizationRecipientResult { string ResponsePayload { get; } }
    public interface INotificationResult : IOrganizationRecipientResult { string Result { get; } }
    public interface IReportResult : IHCResult { string AcknowledgeTime { get; } string MedicalDoctorId { get; } string MedicalInstitutionId { get; } }
    public interface IInstitutionResult : IRecipientResult { string RecipientMedicalInstitutionId { get; } string ResultPayload { get; } string ResponseSendingTime { get; } }
    public interface IAuthoredInstitutionResult : IInstitutionResult { IHCProvider Author { get; } string AuthorMedicalActivity { get; } }
    public interface IAuthorPayload : IHCResult { IHCProvider Author { get; } string Payload { get; } }

    public interface IDentistInsuranceCompanyEncounterReportResult_NMW : IPayloadRecipientResult { }
    public interface IGPInsuranceCompanyEncounterReportResult_NMW : IPayloadRecipientResult { }
    public interface IGynecologistInsuranceCompanyEncounterReportResult_NMW : IPayloadRecipientResult { }
    public interface IPediatricianInsuranceCompanyEncounterReportResult_NMW : IPayloadRecipientResult { }
    public interface ISickleaveReportResult_NMW : IPayloadRecipientResult { }
    public interface IStornoMessageResult_NMW : IPayloadRecipientResult { }
    public interface ICommunicationMessageResponse : IOrganizationRecipientResult { }
    public interface IRefferalToMedicalCommitteeReportPromise_NMW : INotificationResult { }
    public interface IRefferalToMedicalCommitteeReportCompleteNotification_NMW : INotificationResult { }
    public interface IPatientCareProvisionReportPromise_NMW : INotificationResult { }
    public interface IPatientCareProvisionReportCompleteNotification_NMW : INotificationResult { }
    public interface IMalignousIllnessReportResult_NMW : IReportResult { }
    public interface IPompidouReportResult_NMW : IReportResult { }
    public interface ISeriousInfectionEventReportResult_NMW : IReportResult { }
    public interface IUnwantedImmunizationReportResult_NMW : IReportResult { }
    public interface IInjuryAndIllnessReportResult_NMW : IReportResult { string MedicalDoctorFirstName { get; } string MedicalDoctorLastName { get; } }
    public interface IPrescriptionHRVRequestResult_NMW : IAuthoredInstitutionResult { }
    public interface IPZZReferral2RequestResult_NMW : IAuthoredInstitutionResult { }
    public interface ISKZZAndHOSReferral2RequestResult_NMW : IAuthoredInstitutionResult { }
    public interface ISendInvoiceResult_NMW : IInstitutionResult { }
    public interface ITakeoverPrescriptionHRVResult_NMW : IInstitutionResult { }
    public interface ITakeoverSKZZAndHOSReferral2Result_NMW : IInstitutionResult { }
    public interface IRetrieveMedicalAidApproval : IInstitutionResult { }
    public interface IMedicalAidApproval : IInstitutionResult { IHCProvider Author { get; } }
    public interface ISKZZAndHOSReferral2Request { IHCProvider Author { get; } string MedicalActivity { get; } string OverseerId { get; } OverseerType overseerType { get; } string RequestId { get; } string SKZZAndHOSReferral2Payload { get; } }
    public interface ISKZZAndHOSReferrals2Info { ISKZZAndHOSReferral2Request[] SKZZAndHOSReferral2Requests { get; } }
    public interface IRetrieveSKZZAndHOSReferral2RequestResult_NMW : IInstitutionResult { ISKZZAndHOSReferrals2Info SKZZAndHOSReferrals2Info { get; } }
    public interface IPhysicalTherapyApproval : IHCResult { IHCProvider Author { get; } string ResultPayload { get; } string ResponseSendingTime { get; } }
    public interface IPhysicalTherapyApprovalsInfo { IPhysicalTherapyApproval[] PhysicalTherapyApproval { get; } }
    public interface IPhysicalTherapyRetrieveResult : IInstitutionResult { IPhysicalTherapyApprovalsInfo PhysicalTherapyApprovalInfo { get; } }
    public interface IHomeHealthCareRequest : IHCResult { IHCProvider Author { get; } string ResultPayload { get; } string ResponseSendingTime { get; } }
    public interface IHomeHealthCareRequestsInfo { IHomeHealthCareRequest[] HomeHealthCareRequest { get; } }
    public interface IHomeHealthCareRetrieveResult : IInstitutionResult { IHomeHealthCareRequestsInfo HomeHealthCareRequestsInfo { get; } }
    public interface IPhysicalTherapyResult : IAuthorPayload { }
    public interface IHomeHealthCareResult : IAuthorPayload { }
    public interface IMedicalAidDelivery : IAuthorPayload { string MedicalActivity { get; } }
    public interface ICommunicationMessageRequest : IHCResult { IHCProvider Author { get; } string MedicalActivity { get; } IInformationRecipientData[] InformationRecipients { get; } string ResponsePayload { get; } }
    public interface IEndSendRequest : IHCResult { MessageTypeCode MessageTypeCode { get; } ReasonCode ReasonCode { get; } string Text { get; } string TextDetails { get; } }
    public interface IPersonRegistryResult : IEndSendRequest { string[] Results { get; } }
    public interface IAcceptAcknowledge { string RequestId { get; } Exception ThrownException { get; } IEndSendRequest Response { get; } }
    public interface IPrescriptionHRVAcceptAcknowledge : IAcceptAcknowledge { }
    public interface IPZZReferral2AcceptAcknowledge : IAcceptAcknowledge { }
    public interface ISKZZAndHOSReferral2AcceptAcknowledge : IAcceptAcknowledge { }
}

namespace com.ericsson.healthcare.security
{
    public interface ISSLCertificateProviderExt { X509Certificate SSLCertificate(); }
    public interface IXmlDigitalSignatureProviderExt
    {
        XmlDocument SignXml(XmlDocument xmlDoc, string part);
        string SignHash(byte[] messageHash, X509Certificate2 clientCertificate);
    }
}
