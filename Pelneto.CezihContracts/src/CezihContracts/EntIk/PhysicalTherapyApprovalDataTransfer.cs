/*
 * Carries one approval record as read-only strings: the request and response ids, the sending
 * time, the payload, the acknowledgement code with optional type, reason and text, and the
 * responding professional's details. Each of the 19 constructor arguments is assigned verbatim to
 * its matching property, with no validation. HomeHealthCareRequestDataTransfer declares an
 * identical property set, so a change to one shape usually has a counterpart in the other.
 */
namespace CezihContracts.EntIk;
public class PhysicalTherapyApprovalDataTransfer : IPhysicalTherapyApprovalDataTransfer
{
    public string RequestId { get; private set; }
    public string ResponseId { get; private set; }
    /// <summary>
    /// The sending time is stored as text and never parsed here.
    /// </summary>
    public string ResponseSendingTime { get; private set; }
    public string ResultPayload { get; private set; }
    public string AckCode { get; private set; }
    /// <summary>
    /// Only these three may be null by declaration. The compiler enforces this, but the constructor
    /// accepts null for any argument at run time.
    /// </summary>
    public string? MessageTypeCode { get; private set; }
    public string? ReasonCode { get; private set; }
    public string? ResultText { get; private set; }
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
    
    /// <summary>
    /// All arguments are strings in one long positional list, so arguments passed in the wrong
    /// order are not caught by the compiler.
    /// </summary>
    public PhysicalTherapyApprovalDataTransfer(string requestId, string responseId, string responseSendingTime, 
        string resultPayload, string ackCode, string? messageTypeCode, string? reasonCode, string? resultText, 
        string hcpFirstName, string hcpLastName, string hcpMedicalTeamId, 
        string hcpRoleCode, string hcpInstanceIdentifier, string hcpTelecommunicationAddress, 
        string hcpCity, string hcpPostalCode, string hcpStreetName, string hcpHouseNumber, string hcpCountry)
    {
        RequestId = requestId;
        ResponseId = responseId;
        ResponseSendingTime = responseSendingTime;
        ResultPayload = resultPayload;
        AckCode = ackCode;
        MessageTypeCode = messageTypeCode;
        ReasonCode = reasonCode;
        ResultText = resultText;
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
    }
}
