/*
 * Holds one endpoint URL per service. Each URL can be set directly through its public setter, or
 * by name through SetUrl, which maps a service name to its property with an exact string switch.
 * SetUrl returns true when the name is known and the value is stored, and false when nothing
 * changed. Keys for the _NMW properties are the property name without "_Url". For the
 * communication, medical aid, physical therapy and home health care properties, the key drops
 * "Url" with no underscore.
 */
namespace CezihContracts.EntIk
{
	public class EntIkConfig : IEntIkConfig
	{
		/// <summary>
		/// Example: SetUrl("PompidouReport_NMW", u) stores u in PompidouReport_NMW_Url; every _NMW
		/// property down to RefferalToMedicalCommitteeReport_NMW_Url follows this pattern.
		/// </summary>
		public string StornoMessage_NMW_Url { get; set; }
		public string AccountingWebService_NMW_Url { get; set; }
		public string CompletedTransactionsWebService_NMW_Url { get; set; }
		public string PrescriptionHRV_HIReport_NMW_Url { get; set; }
		public string PrescriptionHRV_NMW_Url { get; set; }
		public string PrescriptionHRVResponse_NMW_Url { get; set; }
		public string RetrievePrescriptionHRV_NMW_Url { get; set; }
		public string TakeoverPrescriptionHRV_NMW_Url { get; set; }
		public string DentistInsuranceCompanyEncounterReport_NMW_Url { get; set; }
		public string GPInsuranceCompanyEncounterReport_NMW_Url { get; set; }
		public string GynecologistInsuranceCompanyEncounterReport_NMW_Url { get; set; }
		public string PediatricianInsuranceCompanyEncounterReport_NMW_Url { get; set; }
		public string InjuryAndIllnessReport_NMW_Url { get; set; }
		public string MalignousIllnessReport_NMW_Url { get; set; }
		public string PompidouReport_NMW_Url { get; set; }
		public string SeriousInfectionNotification_NMW_Url { get; set; }
		public string SickleaveReport_NMW_Url { get; set; }
		public string UnwantedImmunizationSideEffectsReport_NMW_Url { get; set; }
		public string PZZReferral2_NMW_Url { get; set; }
		public string PZZReferral2Response_NMW_Url { get; set; }
		public string PZZReferral2SampleInformation_NMW_Url { get; set; }
		public string RetrievePZZReferral2_NMW_Url { get; set; }
		public string TakeoverPZZReferral2_NMW_Url { get; set; }
		public string SKZZAndHOSReferral2_NMW_Url { get; set; }
		public string SKZZAndHOSReferral2Response_NMW_Url { get; set; }
		public string RetrieveSKZZAndHOSReferral2_NMW_Url { get; set; }
		public string TakeoverSKZZAndHOSReferral2_NMW_Url { get; set; }
		public string PatientCareProvisionReport_NMW_Url { get; set; }
		public string RefferalToMedicalCommitteeReport_NMW_Url { get; set; }
		/// <summary>
		/// Set by the key "CommunicationMessage".
		/// </summary>
		public string CommunicationMessageUrl { get; set; }

		/// <summary>
		/// Set by the keys MedicalAidRequest, RetrieveMedicalAid, TakeoverMedicalAid and
		/// MedicalAidDelivery respectively.
		/// </summary>
		public string MedicalAidRequestUrl { get; set; }
		public string RetrieveMedicalAidUrl { get; set; }
		public string TakeoverMedicalAidUrl { get; set; }
		public string MedicalAidDeliveryUrl { get; set; }


		/// <summary>
		/// Set by the keys PhysicalTherapyRequest, PhysicalTherapyRetrieve and
		/// PhysicalTherapyResult.
		/// </summary>
		public string PhysicalTherapyRequestUrl { get; set; }
		public string PhysicalTherapyRetrieveUrl { get; set; }
		public string PhysicalTherapyResultUrl { get; set; }

		/// <summary>
		/// Set by the keys HomeHealthCareRequest, HomeHealthCareResult, HomeHealthCareRetrieve and
		/// HomeHealthCareTakeover.
		/// </summary>
		public string HomeHealthCareRequestUrl { get; set; }
		public string HomeHealthCareResultUrl { get; set; }
		public string HomeHealthCareRetrieveUrl { get; set; }
		public string HomeHealthCareTakeoverUrl { get; set; }


        /// <summary>
        /// Matches serviceName exactly and case-sensitively, so "stornomessage_nmw" returns false.
        /// A null serviceName matches no case and also reaches default. url is stored without
        /// validation, so null or empty values are accepted, and a second call with the same name
        /// overwrites the first.
        /// </summary>
        public bool SetUrl(string serviceName, string url)
		{
			switch (serviceName)
			{
				case "StornoMessage_NMW":
					StornoMessage_NMW_Url = url;
					return true;
				case "AccountingWebService_NMW":
					AccountingWebService_NMW_Url = url;
					return true;
				case "CompletedTransactionsWebService_NMW":
					CompletedTransactionsWebService_NMW_Url = url;
					return true;
				case "PrescriptionHRV_HIReport_NMW":
					PrescriptionHRV_HIReport_NMW_Url = url;
					return true;
				case "PrescriptionHRV_NMW":
					PrescriptionHRV_NMW_Url = url;
					return true;
				case "PrescriptionHRVResponse_NMW":
					PrescriptionHRVResponse_NMW_Url = url;
					return true;
				case "RetrievePrescriptionHRV_NMW":
					RetrievePrescriptionHRV_NMW_Url = url;
					return true;
				case "TakeoverPrescriptionHRV_NMW":
					TakeoverPrescriptionHRV_NMW_Url = url;
					return true;
				case "DentistInsuranceCompanyEncounterReport_NMW":
					DentistInsuranceCompanyEncounterReport_NMW_Url = url;
					return true;
				case "GPInsuranceCompanyEncounterReport_NMW":
					GPInsuranceCompanyEncounterReport_NMW_Url = url;
					return true;
				case "GynecologistInsuranceCompanyEncounterReport_NMW":
					GynecologistInsuranceCompanyEncounterReport_NMW_Url = url;
					return true;
				case "PediatricianInsuranceCompanyEncounterReport_NMW":
					PediatricianInsuranceCompanyEncounterReport_NMW_Url = url;
					return true;
				case "InjuryAndIllnessReport_NMW":
					InjuryAndIllnessReport_NMW_Url = url;
					return true;
				case "MalignousIllnessReport_NMW":
					MalignousIllnessReport_NMW_Url = url;
					return true;
				case "PompidouReport_NMW":
					PompidouReport_NMW_Url = url;
					return true;
				case "SeriousInfectionNotification_NMW":
					SeriousInfectionNotification_NMW_Url = url;
					return true;
				case "SickleaveReport_NMW":
					SickleaveReport_NMW_Url = url;
					return true;
				case "UnwantedImmunizationSideEffectsReport_NMW":
					UnwantedImmunizationSideEffectsReport_NMW_Url = url;
					return true;
				case "PZZReferral2_NMW":
					PZZReferral2_NMW_Url = url;
					return true;
				case "PZZReferral2SampleInformation_NMW":
					PZZReferral2SampleInformation_NMW_Url = url;
					return true;
				case "RetrievePZZReferral2_NMW":
					RetrievePZZReferral2_NMW_Url = url;
					return true;
				case "TakeoverPZZReferral2_NMW":
					TakeoverPZZReferral2_NMW_Url = url;
					return true;
				case "PZZReferral2Response_NMW":
					PZZReferral2Response_NMW_Url = url;
					return true;
				case "SKZZAndHOSReferral2_NMW":
					SKZZAndHOSReferral2_NMW_Url = url;
					return true;
				case "SKZZAndHOSReferral2Response_NMW":
					SKZZAndHOSReferral2Response_NMW_Url = url;
					return true;
				case "TakeoverSKZZAndHOSReferral2_NMW":
					TakeoverSKZZAndHOSReferral2_NMW_Url = url;
					return true;
				case "RetrieveSKZZAndHOSReferral2_NMW":
					RetrieveSKZZAndHOSReferral2_NMW_Url = url;
					return true;
				case "PatientCareProvisionReport_NMW":
					PatientCareProvisionReport_NMW_Url = url;
					return true;
				case "RefferalToMedicalCommitteeReport_NMW":
					RefferalToMedicalCommitteeReport_NMW_Url = url;
					return true;
				case "CommunicationMessage":
					CommunicationMessageUrl = url;
					return true;
				case "MedicalAidRequest":
					MedicalAidRequestUrl = url;
					return true;
				case "RetrieveMedicalAid":
					RetrieveMedicalAidUrl = url;
					return true;
				case "TakeoverMedicalAid":
					TakeoverMedicalAidUrl = url;
					return true;
                        case "MedicalAidDelivery":
                            MedicalAidDeliveryUrl = url;
                            return true;

				case "PhysicalTherapyRequest":
					PhysicalTherapyRequestUrl = url;
					return true;

				case "PhysicalTherapyRetrieve":
					PhysicalTherapyRetrieveUrl = url;
					return true;
                    case "PhysicalTherapyResult":
                        PhysicalTherapyResultUrl = url;
                        return true;

				case "HomeHealthCareRequest":
					HomeHealthCareRequestUrl = url;
					return true;
				case "HomeHealthCareResult":
					HomeHealthCareResultUrl = url;
					return true;
				case "HomeHealthCareRetrieve":
					HomeHealthCareRetrieveUrl = url;
					return true;
				case "HomeHealthCareTakeover":
					HomeHealthCareTakeoverUrl = url;
					return true;
				// Unknown names leave every property untouched; the false result is the caller's
				// only signal that the value was not stored.
				default:
					return false;
			}
		}
	}
}
