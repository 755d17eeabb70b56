/*
 * Declares read-only data contracts for a postal address and for the data an SKZZ referral
 * transfer carries.
 */
using CezihContracts.Entity;
using CezihContracts.Metadata;

namespace CezihContracts.EntIk
{
    /// <summary>
    /// Every part of the address is a string, including the house number and postal code, so no
    /// format is enforced here.
    /// </summary>
    public interface IAddress
    {
        string City { get; }
        string Country { get; }
        string HouseNumber { get; }
        string PostalCode { get; }
        string StreetName { get; }
    }

    /// <summary>
    /// Carries the request and answer ids, overseer, medical activity and payload. The Hcp and Hco
    /// details each repeat their own flat address fields instead of reusing IAddress, so an address
    /// must be copied field by field.
    /// </summary>
    public interface ISkzzReferralTransferData
    {
        string IkAnswerId { get; }
        string MedicalActivity { get; }
        string OverseerId { get; }
        string OverseerType { get; }
        string RequestId { get; }
        string SkzzAndHOSReferral2Payload { get; }
        string HcpFirstName { get; }
        string HcpLastName { get; }
        string HcpMedicalTeamId { get; }
        string HcpRoleCode { get; }
        string HcpInstanceIdentifier { get; }
        string HcpTelecommunicationAddress { get; }
        string HcpCity { get; }
        string HcpPostalCode { get; }
        string HcpStreetName { get; }
        string HcpHouseNumber { get; }
        string HcpCountry { get; }
        string HcoOrganizationName { get; }
        string HcoInstanceIdentifier { get; }
        string HcoInstanceIdentifierExt { get; }
        string HcoTelecommunicationAddress { get; }
        string HcoCity { get; }
        string HcoPostalCode { get; }
        string HcoStreetName { get; }
        string HcoHouseNumber { get; }
        string HcoCountry { get; }
    }
}
