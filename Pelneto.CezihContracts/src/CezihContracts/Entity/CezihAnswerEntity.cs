/*
 * Holds one received answer as an immutable value. The constructor copies each argument into a
 * property whose setter is private, so nothing outside the class can change it afterwards.
 * Arguments are stored as passed with no checks, so a null stays null.
 */
using CezihContracts.Metadata;

namespace CezihContracts.Entity
{
    public class CezihAnswerEntity : ICezihAnswerEntity
    {
        #region ICezihAnswerEntity Members

        public string Xml { get; private set; }
        public string IkMessageId { get; private set; }
        public string IkAnswerId { get; private set; }

        public string AckCode { get;  private set; }

        public string MessageTypeCode { get; private set; }

        public string ReasonCode { get; private set; }

        public string ResultText { get; private set; }

        public string Author { get; private set; }
        public CezihAnswer AnswerType { get; private set; }
        public string ServerMsgId { get; private set; }
        public string AnswerFlags { get; private set; }
        public string ResponseTime { get; private set; }
        public string Recipient { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The last three parameters are optional and default to empty strings rather than null.
        /// Callers that omit them get empty answer flags, response time and recipient.
        /// </summary>
        public CezihAnswerEntity(string xml, string ikMessageId, string ikAnswerId, string ackCode, string messageTypeCode, string reasonCode, string resultText, string author, CezihAnswer answerType, string serverMsgId, string answerFlags = "", string responseTime = "", string recipient = "")
        {
            Xml = xml;
            IkMessageId = ikMessageId;
            IkAnswerId = ikAnswerId;
            AckCode = ackCode;
            MessageTypeCode = messageTypeCode;
            ReasonCode = reasonCode;
            ResultText = resultText;
            Author = author;
            AnswerType = answerType;
            ServerMsgId = serverMsgId;
            AnswerFlags = answerFlags;
            ResponseTime = responseTime;
            Recipient = recipient;
        }

        #endregion
    }
}
