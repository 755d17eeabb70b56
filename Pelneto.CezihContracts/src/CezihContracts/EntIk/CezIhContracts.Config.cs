using System;
using Pelneto.FailureHandling;
using CezihContracts.Metadata;

namespace CezihContracts.EntIk
{
    /// <summary>
    /// Answers storno questions per message type.
    /// </summary>
    public interface IStornoConfig
    {
        /// <summary>
        /// IsExpired gets the message's creation time as a DateTime. Its kind (local or UTC) is not
        /// fixed here, so callers and implementations must agree on it.
        /// </summary>
        bool IsExpired(CezihMessage messageType, DateTime messageCreated);
        /// <summary>
        /// Takes only the message type and no message, so it can be checked before a message
        /// exists.
        /// </summary>
        bool IsStornoDisabled(CezihMessage messageType);
    }

    /// <summary>
    /// Every endpoint is a plain string. Names ending in _NMW_Url sit beside names ending in Url
    /// without that suffix, and no shared base address is implied.
    /// </summary>
    public interface IEntIkConfig
    {
        string StornoMessage_NMW_Url { get; }
        string AccountingWebService_NMW_Url { get; }
        string CompletedTransactionsWebService_NMW_Url { get; }
        string PrescriptionHRV_HIReport_NMW_Url { get; }
        string PrescriptionHRV_NMW_Url { get; }
        string PrescriptionHRVResponse_NMW_Url { get; }
        string RetrievePrescriptionHRV_NMW_Url { get; }
        string TakeoverPrescriptionHRV_NMW_Url { get; }
        string DentistInsuranceCompanyEncounterReport_NMW_Url { get; }
        string GPInsuranceCompanyEncounterReport_NMW_Url { get; }
        string GynecologistInsuranceCompanyEncounterReport_NMW_Url { get; }
        string PediatricianInsuranceCompanyEncounterReport_NMW_Url { get; }
        string InjuryAndIllnessReport_NMW_Url { get; }
        string MalignousIllnessReport_NMW_Url { get; }
        string PompidouReport_NMW_Url { get; }
        string SeriousInfectionNotification_NMW_Url { get; }
        string SickleaveReport_NMW_Url { get; }
        string UnwantedImmunizationSideEffectsReport_NMW_Url { get; }
        string PZZReferral2_NMW_Url { get; }
        string PZZReferral2Response_NMW_Url { get; }
        string PZZReferral2SampleInformation_NMW_Url { get; }
        string RetrievePZZReferral2_NMW_Url { get; }
        string TakeoverPZZReferral2_NMW_Url { get; }
        string SKZZAndHOSReferral2_NMW_Url { get; }
        string SKZZAndHOSReferral2Response_NMW_Url { get; }
        string RetrieveSKZZAndHOSReferral2_NMW_Url { get; }
        string TakeoverSKZZAndHOSReferral2_NMW_Url { get; }
        string PatientCareProvisionReport_NMW_Url { get; }
        string RefferalToMedicalCommitteeReport_NMW_Url { get; }
        string CommunicationMessageUrl { get; }
        string MedicalAidRequestUrl { get; }
        string RetrieveMedicalAidUrl { get; }
        string TakeoverMedicalAidUrl { get; }
        string MedicalAidDeliveryUrl { get; }
        string PhysicalTherapyRequestUrl { get; }
        string PhysicalTherapyRetrieveUrl { get; }
        string PhysicalTherapyResultUrl { get; }
        string HomeHealthCareRequestUrl { get; }
        string HomeHealthCareResultUrl { get; }
        string HomeHealthCareRetrieveUrl { get; }
        string HomeHealthCareTakeoverUrl { get; }
    }

    /// <summary>
    /// Groups the timing intervals, retry limits, delimiters and identifier values used around
    /// message handling.
    /// </summary>
    public interface IEntIkConventions
    {
        /// <summary>
        /// Maps a message type given as a string to a CezihMessage value; the interface leaves the
        /// result for an unknown string to the implementation.
        /// </summary>
        Metadata.CezihMessage GetMessageType(string forMessageType);
        /// <summary>
        /// These intervals are TimeSpan values, so each one carries its unit in its type.
        /// </summary>
        TimeSpan IgnoreCommunicationErrorTimeSpan { get; }
        TimeSpan FailedMessagesHandlingTimeSpan { get; }
        TimeSpan Send2CytaviaSupportTimeSpan { get; }
        TimeSpan PauseMessageSenderAfterCommunicationProblem { get; }
        TimeSpan CheckNewMessageInterval { get; }
        TimeSpan CheckStatusInterval { get; }
        TimeSpan MessageExpiryInterval { get; }
        /// <summary>
        /// MaxRetriesOnSignatureError and SleepAfterSignatureError are plain ints. Unlike the
        /// TimeSpan members above, the sleep value has no unit in its type.
        /// </summary>
        int MaxRetriesOnSignatureError { get; }
        int SleepAfterSignatureError { get; }
        string LicenseStorageFolder { get; }
        string PelnetoTelecommunicationAddress { get; }
        string AuthorDelimiter { get; }
        string RecipientDelimiter { get; }
        string ErrorDetailsDelimiter { get; }
        string LicenceFileName { get; }
        string TelecommunicationAddressPrefix { get; }
        string InstanceIdentifierPrefix { get; }
        string SendingApplicationUniqueIdentifier { get; }
        string ProviderUniqueIdentifier { get; }
        string HCOrganizationUniqueIdentifier { get; }
        string HCOrganizationUniqueIdentifierExt { get; }
    }
}

namespace CezihContracts.Metadata
{
    /// <summary>
    /// Sits in the Metadata namespace although it is declared beside the EntIk contracts, so
    /// callers need that namespace imported.
    /// </summary>
    public interface IMedicalActivityLicense
    {
        /// <summary>
        /// Returns the folder name wrapped in a Result&lt;string&gt;, which callers must check
        /// before using the name. medicalActivity defaults to MedicalActivity.Unknown when the
        /// caller has none.
        /// </summary>
        global::Pelneto.FailureHandling.Result<string> GetLicenseFolderName(string hzzoCode, MedicalActivity medicalActivity = MedicalActivity.Unknown);
    }
}
