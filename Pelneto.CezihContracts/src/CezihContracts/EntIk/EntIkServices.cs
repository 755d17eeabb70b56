/*
 * Collects the endpoint name strings used for EntIk as compile-time constants, and
 * GetEntIkServiceNames returns all of them as one list. Each constant's value is its own name
 * without the EntIkService prefix; for example, EntIkServiceRetrieveMedicalAid is
 * "RetrieveMedicalAid". The constants form a block whose values end in _NMW, a single
 * communication message name, and three groups for medical aid, physical therapy and home health
 * care. The list repeats every constant in declaration order, so a new constant is returned only
 * once it is added there as well.
 */
namespace CezihContracts.EntIk;
using System.Collections.Generic;
/// <summary>
/// List of Endpoint names from Ent-Ik repository
/// </summary>
public static class EntIkServices
{
    /// <summary>
    /// The 29 names in this block all end in _NMW, and that suffix is part of each stored value.
    /// Because these are const, their values are copied into every assembly that references them at
    /// compile time, so changing a value means rebuilding those assemblies too.
    /// </summary>
    public const string EntIkServiceStornoMessage_NMW = "StornoMessage_NMW";
    public const string EntIkServiceAccountingWebService_NMW = "AccountingWebService_NMW";
    public const string EntIkServiceCompletedTransactionsWebService_NMW = "CompletedTransactionsWebService_NMW";
    public const string EntIkServicePrescriptionHRV_HIReport_NMW = "PrescriptionHRV_HIReport_NMW";
    public const string EntIkServicePrescriptionHRV_NMW = "PrescriptionHRV_NMW";
    public const string EntIkServicePrescriptionHRVResponse_NMW = "PrescriptionHRVResponse_NMW";
    public const string EntIkServiceRetrievePrescriptionHRV_NMW = "RetrievePrescriptionHRV_NMW";
    public const string EntIkServiceTakeoverPrescriptionHRV_NMW = "TakeoverPrescriptionHRV_NMW";
    public const string EntIkServiceDentistInsuranceCompanyEncounterReport_NMW = "DentistInsuranceCompanyEncounterReport_NMW";
    public const string EntIkServiceGPInsuranceCompanyEncounterReport_NMW = "GPInsuranceCompanyEncounterReport_NMW";
    public const string EntIkServiceGynecologistInsuranceCompanyEncounterReport_NMW = "GynecologistInsuranceCompanyEncounterReport_NMW";
    public const string EntIkServicePediatricianInsuranceCompanyEncounterReport_NMW = "PediatricianInsuranceCompanyEncounterReport_NMW";
    public const string EntIkServiceInjuryAndIllnessReport_NMW = "InjuryAndIllnessReport_NMW";
    public const string EntIkServiceMalignousIllnessReport_NMW = "MalignousIllnessReport_NMW";
    public const string EntIkServicePompidouReport_NMW = "PompidouReport_NMW";
    public const string EntIkServiceSeriousInfectionNotification_NMW = "SeriousInfectionNotification_NMW";
    public const string EntIkServiceSickleaveReport_NMW = "SickleaveReport_NMW";
    public const string EntIkServiceUnwantedImmunizationSideEffectsReport_NMW = "UnwantedImmunizationSideEffectsReport_NMW";
    public const string EntIkServicePZZReferral2_NMW = "PZZReferral2_NMW";
    public const string EntIkServicePZZReferral2SampleInformation_NMW = "PZZReferral2SampleInformation_NMW";
    public const string EntIkServiceRetrievePZZReferral2_NMW = "RetrievePZZReferral2_NMW";
    public const string EntIkServiceTakeoverPZZReferral2_NMW = "TakeoverPZZReferral2_NMW";
    public const string EntIkServicePZZReferral2Response_NMW = "PZZReferral2Response_NMW";
    public const string EntIkServiceSKZZAndHOSReferral2_NMW = "SKZZAndHOSReferral2_NMW";
    public const string EntIkServiceSKZZAndHOSReferral2Response_NMW = "SKZZAndHOSReferral2Response_NMW";
    public const string EntIkServiceTakeoverSKZZAndHOSReferral2_NMW = "TakeoverSKZZAndHOSReferral2_NMW";
    public const string EntIkServiceRetrieveSKZZAndHOSReferral2_NMW = "RetrieveSKZZAndHOSReferral2_NMW";
    public const string EntIkServicePatientCareProvisionReport_NMW = "PatientCareProvisionReport_NMW";
    public const string EntIkServiceRefferalToMedicalCommitteeReport_NMW = "RefferalToMedicalCommitteeReport_NMW";

    /// <summary>
    /// The only name outside the _NMW block and the three service groups; it carries no suffix.
    /// </summary>
    public const string EntIkServiceCommunicationMessage = "CommunicationMessage";

    /// <summary>
    /// Four medical aid names, for request, retrieve, takeover and delivery, none with the _NMW
    /// suffix.
    /// </summary>
    public const string EntIkServiceMedicalAidRequest = "MedicalAidRequest";
    public const string EntIkServiceRetrieveMedicalAid = "RetrieveMedicalAid";
    public const string EntIkServiceTakeoverMedicalAid = "TakeoverMedicalAid";
    public const string EntIkServiceMedicalAidDelivery = "MedicalAidDelivery";

    /// <summary>
    /// Three physical therapy names, for request, retrieve and result.
    /// </summary>
    public const string EntIkServicePhysicalTherapyRequest = "PhysicalTherapyRequest";
    public const string EntIkServicePhysicalTherapyRetrieve = "PhysicalTherapyRetrieve";
    public const string EntIkServicePhysicalTherapyResult = "PhysicalTherapyResult";

    /// <summary>
    /// Four home health care names, declared as request, result, retrieve, takeover; the returned
    /// list keeps that same order.
    /// </summary>
    public const string EntIkServiceHomeHealthCareRequest = "HomeHealthCareRequest";
    public const string EntIkServiceHomeHealthCareResult = "HomeHealthCareResult";
    public const string EntIkServiceHomeHealthCareRetrieve = "HomeHealthCareRetrieve";
    public const string EntIkServiceHomeHealthCareTakeover = "HomeHealthCareTakeover";

    /// <summary>
    /// The collection expression builds a new List on every call, so a caller may add or remove
    /// entries without affecting other callers or the constants. The result holds 41 strings, one
    /// per constant, with no duplicates, since no two constants share a value.
    /// </summary>
    public static List<string> GetEntIkServiceNames()
    {
        // Order follows the declarations: the 29 _NMW names, then the communication message, then
        // medical aid, physical therapy and home health care. A constant missing from here is
        // silently left out of the result.
        return
        [
            EntIkServiceStornoMessage_NMW,
            EntIkServiceAccountingWebService_NMW,
            EntIkServiceCompletedTransactionsWebService_NMW,
            EntIkServicePrescriptionHRV_HIReport_NMW,
            EntIkServicePrescriptionHRV_NMW,
            EntIkServicePrescriptionHRVResponse_NMW,
            EntIkServiceRetrievePrescriptionHRV_NMW,
            EntIkServiceTakeoverPrescriptionHRV_NMW,
            EntIkServiceDentistInsuranceCompanyEncounterReport_NMW,
            EntIkServiceGPInsuranceCompanyEncounterReport_NMW,
            EntIkServiceGynecologistInsuranceCompanyEncounterReport_NMW,
            EntIkServicePediatricianInsuranceCompanyEncounterReport_NMW,
            EntIkServiceInjuryAndIllnessReport_NMW,
            EntIkServiceMalignousIllnessReport_NMW,
            EntIkServicePompidouReport_NMW,
            EntIkServiceSeriousInfectionNotification_NMW,
            EntIkServiceSickleaveReport_NMW,
            EntIkServiceUnwantedImmunizationSideEffectsReport_NMW,
            EntIkServicePZZReferral2_NMW,
            EntIkServicePZZReferral2SampleInformation_NMW,
            EntIkServiceRetrievePZZReferral2_NMW,
            EntIkServiceTakeoverPZZReferral2_NMW,
            EntIkServicePZZReferral2Response_NMW,
            EntIkServiceSKZZAndHOSReferral2_NMW,
            EntIkServiceSKZZAndHOSReferral2Response_NMW,
            EntIkServiceTakeoverSKZZAndHOSReferral2_NMW,
            EntIkServiceRetrieveSKZZAndHOSReferral2_NMW,
            EntIkServicePatientCareProvisionReport_NMW,
            EntIkServiceRefferalToMedicalCommitteeReport_NMW,
            EntIkServiceCommunicationMessage,
            EntIkServiceMedicalAidRequest,
            EntIkServiceRetrieveMedicalAid,
            EntIkServiceTakeoverMedicalAid,
            EntIkServiceMedicalAidDelivery,
            EntIkServicePhysicalTherapyRequest,
            EntIkServicePhysicalTherapyRetrieve,
            EntIkServicePhysicalTherapyResult,
            EntIkServiceHomeHealthCareRequest,
            EntIkServiceHomeHealthCareResult,
            EntIkServiceHomeHealthCareRetrieve,
            EntIkServiceHomeHealthCareTakeover
        ];
    }
}
