/*
 * Builds answer transfer objects for two referral answer kinds and turns answer and message
 * entities into plain-text parameter listings. The two Make methods pass fixed answer type numbers
 * and a zero to AnswerTransferData, and the first one serializes its answer data array to JSON
 * with Json.NET. The two Convert methods put named fields into a dictionary, drop blank values and
 * join the rest as "Key= Value" lines, and MessageProcessor attaches the message listing to every
 * problem it publishes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Newtonsoft.Json;

using CezihContracts.Entity;
using CezihContracts.EntIk;
using Pelneto.Extensions;

namespace CezihClient.EntIk
{
    public class ConversationAdapter : IConversationAdapter
    {
        public IAnswerTransferData MakeOdgovorNaZahtjevZaSKZZIBOLUputnica2(string ikMessageId, string ikAnswerId, string answerXml, ISkzzReferralTransferData[] answerData, string ackCode, string messageTypeCode, string reasonCode, string resultText, string author, string serverId, string answerFlags, string responseTime, string recipient)
        {
            // Json.NET turns a null array into the text "null", so answerData is never passed on
            // as null.
            string data = JsonConvert.SerializeObject(answerData);
            return new AnswerTransferData(33, answerXml, data, ikMessageId, ikAnswerId, ackCode, messageTypeCode, reasonCode, resultText, author, serverId, answerFlags, 0, responseTime, recipient);
        }

        public IAnswerTransferData MakeOdgovorNaZahtjevZaPreuzimanjeSKZZIBOLUputnica2(string ikMessageId, string ikAnswerId, string answerXml, string answerData, string ackCode, string messageTypeCode, string reasonCode, string resultText, string author, string serverId, string answerFlags, string responseTime, string recipient)
        {
            // Unlike the method above, the answer data string is passed through as given.
            return new AnswerTransferData(32, answerXml, answerData, ikMessageId, ikAnswerId, ackCode, messageTypeCode, reasonCode, resultText, author, serverId, answerFlags, 0, responseTime, recipient);
        }

        #region Prilagodbe za rad sa ink2_sqlite reorganiziranim poljima AnswerTransferData klase


        public string ConvertAnswerParamsToString(IAnswerTransferData answer)
        {
            // A null answer is rejected before any field is read.
            Preconditions.CheckNotNull(answer, nameof(answer));

            List<string> lstAnswerParams = new List<string>();

            // AnswerType is an int formatted with the invariant culture, so it is never blank and
            // always appears in the output.
            Dictionary<string, string> pairs = new Dictionary<string, string>
            {
                 { "AnswerType", answer.AnswerType.ToString(CultureInfo.InvariantCulture) },               
                 { "AckCode", answer.AckCode },
                 { "AnswerFlags", answer.AnswerFlags },
                 { "Author", answer.Author },
                 { "MessageTypeCode", answer.MessageTypeCode },
                 { "ReasonCode", answer.ReasonCode },
                 { "Recipient", answer.Recipient },
                 { "ResponseTime", answer.ResponseTime },
                 { "ResultText", answer.ResultText },
                 { "ServerMsgId", answer.ServerMsgId },
                 { "IkAnswerId", answer.IkAnswerId },
                 { "IkMessageId", answer.IkMessageId }
            };

            foreach (KeyValuePair<string, string> kvp in pairs)
            {
                // For AnswerType 33, AckCode "AA" and a null Author, the result is "AnswerType=
                // 33\nAckCode= AA", with the Author entry left out.
                if (!string.IsNullOrWhiteSpace(kvp.Value)) { lstAnswerParams.Add(kvp.Key + "= " + kvp.Value); }
            }

            return string.Join("\n", lstAnswerParams);
        }

        public string ConvertMessageParamsToString(ICezihMessageEntity message)
        {
            Preconditions.CheckNotNull(message, nameof(message));

            List<string> lstMessageParams = new List<string>();

            Dictionary<string, string> pairs = new Dictionary<string, string>
            {
                { "MessageFlags", message.MessageFlags == "{}" ? string.Empty : message.MessageFlags },
                { "OverseerId", message.OverseerId },
                { "OverseerType", message.OverseerType },
                { "RecipientFirstName", message.RecipientFirstName },
                { "RecipientLastName", message.RecipientLastName },
                { "RecipientId", message.RecipientId },
                { "RecipientOrganizationId", message.RecipientOrganizationId }
            };

            // DateTime.MinValue stands for "not set" and is left out; any other date is formatted
            // with the invariant culture.
            pairs.Add("Created", message.Created == DateTime.MinValue ? String.Empty : message.Created.ToString(CultureInfo.InvariantCulture));
            pairs.Add("ServerCreated", message.ServerCreated);
            pairs.Add("ServerId", message.ServerId);
            pairs.Add("MedicalActivity", message.MedicalActivity);
            pairs.Add("MedicalTeam", message.MedicalTeam);
            // The key is "MedicalFacility" although the value comes from MedicalFacilityId; the
            // keys must stay distinct, because Add throws on a duplicate key.
            pairs.Add("MedicalFacility", message.MedicalFacilityId);

            foreach (KeyValuePair<string, string> kvp in pairs)
            {
                // Same filtering as for answers: only entries whose values are not null or
                // whitespace are joined, one per line.
                if (!string.IsNullOrWhiteSpace(kvp.Value)) { lstMessageParams.Add(kvp.Key + "= " + kvp.Value); }
            }

            return string.Join("\n", lstMessageParams);
        }
        #endregion
    }
}
