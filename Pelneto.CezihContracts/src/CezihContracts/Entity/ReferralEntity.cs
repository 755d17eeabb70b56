/*
 * Describes a referral that also carries its own Id. Every constructor argument except id is
 * passed in the same order to the SkzzReferralTransferData base constructor, and the class adds
 * only the Id property.
 */
using CezihContracts.EntIk;
using CezihContracts.Metadata;

namespace CezihContracts.Entity
{
    public class ReferralEntity : SkzzReferralTransferData, IReferralEntity, ISkzzReferralTransferData
    {
        #region Constructors

        public ReferralEntity(string id, string ikAnswerId, string medicalActivity, string overseerId, string overseerType, string requestId, string skzzAndHOSReferral2Payload,
            string hcpFirstName, string hcpLastName, string hcpMedicalTeamId, string hcpRoleCode,
            string hcpInstanceIdentifier, string hcpTelecommunicationAddress, string hcpCity, string hcpPostalCode, string hcpStreetName, string hcpHouseNumber, string hcpCountry,
            string hcoOrganizationName, string hcoInstanceIdentifier, string hcoInstanceIdentifierExt, string hcoTelecommunicationAddress, string hcoCity,
            string hcoPostalCode, string hcoStreetName, string hcoHouseNumber, string hcoCountry)
            : base(ikAnswerId, medicalActivity, overseerId, overseerType, requestId, skzzAndHOSReferral2Payload,
                hcpFirstName, hcpLastName, hcpMedicalTeamId, hcpRoleCode, hcpInstanceIdentifier,
                hcpTelecommunicationAddress, hcpCity, hcpPostalCode, hcpStreetName, hcpHouseNumber, hcpCountry,
                hcoOrganizationName, hcoInstanceIdentifier, hcoInstanceIdentifierExt, hcoTelecommunicationAddress, hcoCity,
                hcoPostalCode, hcoStreetName, hcoHouseNumber, hcoCountry)
        {
            // Id is assigned only after the base constructor has run, so any code in that
            // constructor sees Id as null.
            Id = id;
        }

        #endregion

        #region IReferralEntity Members

        /// <summary>
        /// Private setter: Id is fixed once the constructor sets it.
        /// </summary>
        public string Id { get; private set; }

        #endregion
    }
}
