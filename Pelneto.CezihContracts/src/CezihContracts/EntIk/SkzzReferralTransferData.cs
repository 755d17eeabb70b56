/*
 * Holds one read-only set of string values for a referral transfer and exposes them through
 * ISkzzReferralTransferData. Every setter is private, so the constructor is the only place values
 * are set, and a caller must supply every field at once in the parameter order below. No value is
 * checked or converted, so nulls and empty strings pass through unchanged.
 */
namespace CezihContracts.EntIk
{
    /// <summary>
    /// Implementing ISkzzReferralTransferData lets consumers depend on the interface while this
    /// class carries the stored values.
    /// </summary>
    public class SkzzReferralTransferData : ISkzzReferralTransferData
    {
        /// <summary>
        /// Private setters make each property read-only outside the class, and nothing after the
        /// constructor reassigns them.
        /// </summary>
        public string IkAnswerId { get; private set; }
        public string MedicalActivity { get; private set; }
        public string OverseerId { get; private set; }
        public string OverseerType { get; private set; }
        public string RequestId { get; private set; }
        /// <summary>
        /// This payload is kept as a raw string and is neither parsed nor validated by this class.
        /// </summary>
        public string SkzzAndHOSReferral2Payload { get; private set; }
        /// <summary>
        /// The properties from here to HcpCountry form the Hcp group of name, identifiers, contact
        /// and address, and the Hco group that follows repeats the same address layout with an
        /// organization name and an extra identifier.
        /// </summary>
        public string HcpFirstName { get; private set; }
        public string HcpLastName { get; private set; }
        public string HcpMedicalTeamId { get; private set; }
        public string HcpRoleCode { get; private set; }
        public string HcpInstanceIdentifier { get; private set; }
        public string HcpTelecommunicationAddress { get; private set; }
        public string HcpCity { get; private set; }
        public string HcpPostalCode { get; private set; }
        public string HcpStreetName { get; private set; }
        public string HcpHouseNumber { get; private set; }
        public string HcpCountry { get; private set; }
        public string HcoOrganizationName { get; private set; }
        public string HcoInstanceIdentifier { get; private set; }
        public string HcoInstanceIdentifierExt { get; private set; }
        public string HcoTelecommunicationAddress { get; private set; }
        public string HcoCity { get; private set; }
        public string HcoPostalCode { get; private set; }
        public string HcoStreetName { get; private set; }
        public string HcoHouseNumber { get; private set; }
        public string HcoCountry { get; private set; }

        /// <summary>
        /// All 26 values are taken by position, so swapping two adjacent string arguments at a call
        /// site still compiles and puts the values in the wrong properties, which named arguments
        /// avoid.
        /// </summary>
        public SkzzReferralTransferData(
            string ikAnswerId,
            string medicalActivity,
            string overseerId,
            string overseerType,
            string requestId,
            string skzzAndHOSReferral2Payload,
            string hcpFirstName,
            string hcpLastName,
            string hcpMedicalTeamId,
            string hcpRoleCode,
            string hcpInstanceIdentifier,
            string hcpTelecommunicationAddress,
            string hcpCity,
            string hcpPostalCode,
            string hcpStreetName,
            string hcpHouseNumber,
            string hcpCountry,
            string hcoOrganizationName,
            string hcoInstanceIdentifier,
            string hcoInstanceIdentifierExt,
            string hcoTelecommunicationAddress,
            string hcoCity,
            string hcoPostalCode,
            string hcoStreetName,
            string hcoHouseNumber,
            string hcoCountry)
        {
            // Each assignment copies one parameter to the property of the same name with no
            // trimming or null check, so a null argument leaves that property null.
            IkAnswerId = ikAnswerId;
            MedicalActivity = medicalActivity;
            OverseerId = overseerId;
            OverseerType = overseerType;
            RequestId = requestId;
            SkzzAndHOSReferral2Payload = skzzAndHOSReferral2Payload;
            HcpFirstName = hcpFirstName;
            HcpLastName = hcpLastName;
            HcpMedicalTeamId = hcpMedicalTeamId;
            HcpRoleCode = hcpRoleCode;
            HcpInstanceIdentifier = hcpInstanceIdentifier;
            HcpTelecommunicationAddress = hcpTelecommunicationAddress;
            HcpCity = hcpCity;
            HcpPostalCode = hcpPostalCode;
            HcpStreetName = hcpStreetName;
            HcpHouseNumber = hcpHouseNumber;
            HcpCountry = hcpCountry;
            HcoOrganizationName = hcoOrganizationName;
            HcoInstanceIdentifier = hcoInstanceIdentifier;
            // HcoInstanceIdentifierExt is stored apart from HcoInstanceIdentifier, and the two are
            // never combined here.
            HcoInstanceIdentifierExt = hcoInstanceIdentifierExt;
            HcoTelecommunicationAddress = hcoTelecommunicationAddress;
            HcoCity = hcoCity;
            HcoPostalCode = hcoPostalCode;
            HcoStreetName = hcoStreetName;
            HcoHouseNumber = hcoHouseNumber;
            HcoCountry = hcoCountry;
        }
    }
}
