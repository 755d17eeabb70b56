namespace CezihContracts.EntIk;
/// <summary>
/// Data Transfer Object to represent response when an EntIk message is sent.
/// </summary>
public class MessageSentInfo
{
    public string AckCode { get; }
    public string MessageTypeCode { get; }
    public string ReasonCode { get; }
    public string RequestId { get; }
    public string Text { get; }
    public string ResponseId { get; }

    /// <summary>
    /// Only text is normalised, and a null text becomes an empty string. The other values are
    /// stored as given, including null.
    /// </summary>
    public MessageSentInfo(string ackCode, string messageTypeCode, string reasonCode, string requestId, string text, string responseId)
    {
        AckCode = ackCode;
        MessageTypeCode = messageTypeCode;
        ReasonCode = reasonCode;
        RequestId = requestId;
        Text = text ?? string.Empty;
        ResponseId = responseId;
    }
}
