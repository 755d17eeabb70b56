/*
 * Declares the read-only answer data for a home health care request. Its members match
 * IPhysicalTherapyApprovalDataTransfer one for one, but the two are unrelated types, so an
 * instance of one cannot be passed as the other.
 */
using CezihContracts.Metadata;

namespace CezihContracts.EntIk
{
    public interface IHomeHealthCareRequestDataTransfer
    {
        string RequestId { get; }
        string ResponseId { get; }
        string ResponseSendingTime { get; }
        string ResultPayload { get; }

        string AckCode { get; }
        string MessageTypeCode { get; }
        string ReasonCode { get; }
        string ResultText { get; }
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
    }
}
