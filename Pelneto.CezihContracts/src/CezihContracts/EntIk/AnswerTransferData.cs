/*
 * Carries one answer to a CEZIH message: ids, acknowledgement fields, the answer XML and payload.
 * Its five constructors take raw values, start from an existing IAnswerTransferData, or read a
 * MessageSentInfo. Whenever a constructor receives no usable XML, it builds a self-closing
 * placeholder element from the answer type through the GetEmptyAnswer overloads.
 * ReplaceIkMessageId is the only member that changes state after construction.
 */
using Pelneto.Extensions;
using CezihContracts.Metadata;
using System;

namespace CezihContracts.EntIk
{
    public class AnswerTransferData : IAnswerTransferData
    {
        /// <summary>
        /// Numeric form of a CezihAnswer value; it also selects the element name of the placeholder
        /// AnswerXml.
        /// </summary>
        public int AnswerType { get; private set; }
        public string AnswerXml { get; private set; }
        public string AnswerData { get; private set; }
        public string IkMessageId { get; private set; }
        public string IkAnswerId { get; private set; }
        public string ServerMsgId { get; private set; }
        public string AckCode { get; private set; }
        public string MessageTypeCode { get; private set; }
        public string ReasonCode { get; private set; }
        public string ResultText { get; private set; }
        public string Author { get; private set; }
        public string AnswerFlags { get; private set; }
        public int FilesCount { get; private set; }
        public string ResponseTime { get; private set; }
        public string Recipient { get; private set; }

        /// <summary>
        /// Full constructor. Null reasonCode, resultText, author, responseTime and recipient become
        /// empty strings. answerData, ikMessageId, ikAnswerId, ackCode, messageTypeCode, serverId
        /// and answerFlags are stored as given and may stay null.
        /// </summary>
        public AnswerTransferData(
            int answerType,
            string answerXml,
            string answerData,
            string ikMessageId,
            string ikAnswerId,
            string ackCode,
            string messageTypeCode,
            string reasonCode,
            string resultText,
            string author,
            string serverId,
            string answerFlags,
            int filesCount = 0,
            string responseTime = "", string recipient = "")
        {
            AnswerType = answerType;
            AnswerData = answerData;
            IkMessageId = ikMessageId;
            IkAnswerId = ikAnswerId;
            AckCode = ackCode;
            MessageTypeCode = messageTypeCode;
            ReasonCode = reasonCode ?? string.Empty;
            ResultText = resultText ?? string.Empty;
            Author = author ?? string.Empty;
            ServerMsgId = serverId;
            AnswerFlags = answerFlags;
            FilesCount = filesCount;
            ResponseTime = responseTime ?? string.Empty;
            Recipient = recipient ?? string.Empty;

            // Null, empty or whitespace-only XML is replaced by a placeholder: if answerType is
            // the number of a CezihAnswer member named N, AnswerXml becomes "<N/>".
            if (string.IsNullOrWhiteSpace(answerXml))
            {
                AnswerXml = GetEmptyAnswer(AnswerType);
            }
            else
            {
                AnswerXml = answerXml;
            }
        }

        /// <summary>
        /// Constructor for an answer that has ids but no content: every text field starts empty,
        /// and AnswerXml is always the placeholder element.
        /// </summary>
        public AnswerTransferData(int answerType, string ikMessageId, string ikAnswerId, string serverId, int filesCount = 0, string responseTime = "", string recipient = "")
        {
            AnswerType = answerType;
            IkMessageId = ikMessageId;
            IkAnswerId = ikAnswerId;
            ServerMsgId = serverId;
            // Chained assignment evaluates right to left, so all six properties receive
            // string.Empty.
            AnswerData = AckCode = MessageTypeCode = ReasonCode = ResultText = Author = string.Empty;
            AnswerFlags = string.Empty;
            FilesCount = filesCount;
            ResponseTime = responseTime ?? string.Empty;
            Recipient = recipient ?? string.Empty;
            AnswerXml = GetEmptyAnswer(AnswerType);
        }

        /// <summary>
        /// Clones data but replaces AnswerXml and FilesCount. CheckNotNull guards the source before
        /// any property is read. Only some copied strings are null-coalesced, so a null AckCode or
        /// MessageTypeCode carries over.
        /// </summary>
        public AnswerTransferData(IAnswerTransferData data, string answerXml, int filesCount)
        {
            Preconditions.CheckNotNull(data, nameof(data));
            AnswerType = data.AnswerType;
            AnswerData = data.AnswerData;
            IkMessageId = data.IkMessageId;
            IkAnswerId = data.IkAnswerId;
            ServerMsgId = data.ServerMsgId;
            AckCode = data.AckCode;
            MessageTypeCode = data.MessageTypeCode;
            ReasonCode = data.ReasonCode ?? string.Empty;
            ResultText = data.ResultText ?? string.Empty;
            Author = data.Author ?? string.Empty;
            AnswerFlags = data.AnswerFlags ?? string.Empty;
            ResponseTime = data.ResponseTime ?? string.Empty;
            Recipient = data.Recipient ?? string.Empty;
            FilesCount = filesCount;

            if (string.IsNullOrWhiteSpace(answerXml))
            {
                AnswerXml = GetEmptyAnswer(AnswerType);
            }
            else
            {
                AnswerXml = answerXml;
            }
        }

        /// <summary>
        /// Clones data with a new answerXml, answerData, author and recipient. Author and recipient
        /// are stored without null coalescing, and FilesCount comes from the source.
        /// </summary>
        public AnswerTransferData(IAnswerTransferData data, string answerXml, string answerData, string author, string recipient)
        {
            Preconditions.CheckNotNull(data, nameof(data));
            AnswerType = data.AnswerType;
            AnswerData = answerData;
            IkMessageId = data.IkMessageId;
            IkAnswerId = data.IkAnswerId;
            ServerMsgId = data.ServerMsgId;
            AckCode = data.AckCode;
            MessageTypeCode = data.MessageTypeCode;
            ReasonCode = data.ReasonCode ?? string.Empty;
            ResultText = data.ResultText ?? string.Empty;
            Author = author;
            AnswerFlags = data.AnswerFlags ?? string.Empty;
            ResponseTime = data.ResponseTime ?? string.Empty;
            Recipient = recipient;
            FilesCount = data.FilesCount;

            if (string.IsNullOrWhiteSpace(answerXml))
            {
                AnswerXml = GetEmptyAnswer(AnswerType);
            }
            else
            {
                AnswerXml = answerXml;
            }
        }

        /// <summary>
        /// Builds an answer from a MessageSentInfo: RequestId becomes IkMessageId and ResponseId
        /// becomes IkAnswerId. AnswerXml is always the placeholder, because no XML is passed in.
        /// </summary>
        public AnswerTransferData(
            CezihAnswer answerType, MessageSentInfo msi, string serverId,
            string author, string answerFlags,
            int filesCount = 0,
            string responseTime = "", string recipient = "")
        {
            Preconditions.CheckNotNull(msi, nameof(msi));
            AnswerType = (int)answerType;
            AnswerXml = GetEmptyAnswer(answerType);
            AnswerData = string.Empty;
            IkMessageId = msi.RequestId;
            IkAnswerId = msi.ResponseId;
            AckCode = msi.AckCode;
            MessageTypeCode = msi.MessageTypeCode;
            ReasonCode = msi.ReasonCode;
            ResultText = msi.Text ?? string.Empty;
            Author = author ?? string.Empty;
            ServerMsgId = serverId;
            AnswerFlags = answerFlags;
            FilesCount = filesCount;
            ResponseTime = responseTime ?? string.Empty;
            Recipient = recipient ?? string.Empty;
        }

        /// <summary>
        /// No null check is made; the new id is stored as given.
        /// </summary>
        public void ReplaceIkMessageId(string ikMessageId)
        {
            IkMessageId = ikMessageId;
        }

        /// <summary>
        /// Maps the stored number back to a CezihAnswer name. For a number with no member,
        /// Enum.GetName returns null and the concatenation treats it as empty. Any exception yields
        /// an empty AnswerXml.
        /// </summary>
        private static string GetEmptyAnswer(int answerTypeInt)
        {
            try
            {
                return GetEmptyAnswer(Enum.GetName(typeof(CezihAnswer), answerTypeInt));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// ToString gives the member name, or the digits for a value that has no named member.
        /// </summary>
        private static string GetEmptyAnswer(CezihAnswer answerType)
        {
            return "<" + answerType.ToString() + "/>";
        }

        private static string GetEmptyAnswer(string answerType)
        {
            return "<" + answerType + "/>";
        }
    }
}
