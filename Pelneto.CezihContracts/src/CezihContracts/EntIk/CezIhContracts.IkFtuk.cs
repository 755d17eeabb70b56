/*
 * Declares the read-only data of a physical-therapy approval answer: request and response ids,
 * sending time, result payload, acknowledgement and reason fields, and the Hcp identity and
 * address, all as strings.
 */
using CezihContracts.Metadata;

namespace CezihContracts.EntIk
{
    public interface IPhysicalTherapyApprovalDataTransfer
    {
        string RequestId { get; }
        string ResponseId { get; }
        /// <summary>
        /// Kept as a string, so any conversion to a date is up to the consumer.
        /// </summary>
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
