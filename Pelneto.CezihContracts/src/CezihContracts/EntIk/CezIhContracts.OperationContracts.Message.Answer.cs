/*
 * Declares the answer transfer data and a generator of message and answer ids.
 */
namespace CezihContracts.EntIk
{
    public interface IAnswerTransferData
    {
        /// <summary>
        /// An int here, while ICezihAnswerEntity exposes AnswerType as CezihAnswer, so moving
        /// between the two needs a conversion.
        /// </summary>
        int AnswerType { get; }
        string AnswerXml { get; }
        string AnswerData { get; }
        string IkMessageId { get; }
        string IkAnswerId { get; }
        string ServerMsgId { get; }
        string AckCode { get; }
        string MessageTypeCode { get; }
        string ReasonCode { get; }
        string ResultText { get; }
        string Author { get; }
        int FilesCount { get; }
        string AnswerFlags { get; }
        string ResponseTime { get; }
        string Recipient { get; }
        /// <summary>
        /// The only mutating member; every other member is get-only, so the message id is the one
        /// value that can change after creation.
        /// </summary>
        void ReplaceIkMessageId(string ikMessageId);
    }

    public interface IConversationIdGenerationStrategy
    {
        string GetMessageId();
        string GetAnswerId();
    }
}
