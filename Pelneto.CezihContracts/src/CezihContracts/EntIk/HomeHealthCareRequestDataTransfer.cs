/*
 * Holds, as read-only values, the ids of a request and its response, the response sending time,
 * the result payload, acknowledgement details, and the name, role, team, identifier, phone and
 * address of a health care professional. The constructor copies each of its 19 arguments into the
 * property of the same name, with no checks or conversion. Private setters keep the values fixed
 * afterwards. PhysicalTherapyApprovalDataTransfer has the same property set behind a different
 * interface.
 */
namespace CezihContracts.EntIk;
public class HomeHealthCareRequestDataTransfer : IHomeHealthCareRequestDataTransfer
{
    public string RequestId { get; private set; }
    public string ResponseId { get; private set; }
    /// <summary>
    /// Kept as a string; nothing here parses or validates the time.
    /// </summary>
    public string ResponseSendingTime { get; private set; }
    public string ResultPayload { get; private set; }
    public string AckCode { get; private set; }
    /// <summary>
    /// These three are declared nullable and may hold null. Nullable annotations are checked only
    /// at compile time, so the non-nullable properties are not checked at run time either.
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
    /// The arguments are positional strings, so swapping two of them, such as hcpFirstName and
    /// hcpLastName, still compiles.
    /// </summary>
    public HomeHealthCareRequestDataTransfer(string requestId, string responseId, string responseSendingTime, string resultPayload, string ackCode, string? messageTypeCode, 
        string? reasonCode, string? resultText, string hcpFirstName, string hcpLastName, 
        string hcpMedicalTeamId, string hcpRoleCode, string hcpInstanceIdentifier, string hcpTelecommunicationAddress, 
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
