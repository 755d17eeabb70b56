/*
 * Declares an adapter that builds IAnswerTransferData from raw answer fields and turns answers and
 * message entities into strings.
 */
using CezihContracts.Entity;
using CezihContracts.Metadata;

namespace CezihContracts.EntIk
{
    public interface IConversationAdapter
    {
        /// <summary>
        /// Takes the answer data as an array of ISkzzReferralTransferData, while the Preuzimanje
        /// variant below takes one string. All other parameters are the same and come in the same
        /// order.
        /// </summary>
        IAnswerTransferData MakeOdgovorNaZahtjevZaSKZZIBOLUputnica2(string ikMessageId, string ikAnswerId, string answerXml,
            ISkzzReferralTransferData[] answerData,
            string ackCode, string messageTypeCode, string reasonCode, string resultText, string author, string serverId, 
            string answerFlags, string responseTime, string recipient);

        IAnswerTransferData MakeOdgovorNaZahtjevZaPreuzimanjeSKZZIBOLUputnica2(string ikMessageId, string ikAnswerId, string answerXml,
            string answerData,
            string ackCode, string messageTypeCode, string reasonCode, string resultText, string author, string serverId, 
            string answerFlags, string responseTime, string recipient);

        string ConvertAnswerParamsToString(IAnswerTransferData answer);
        string ConvertMessageParamsToString(ICezihMessageEntity message);
    }
}
