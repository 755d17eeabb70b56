/*
 * Sends acknowledgements for file and RacIzv header and content messages; content acks also carry
 * the part number.
 */
using Pelneto.FailureHandling;

namespace TaldaRio.Infrastructure.Rabbit
{
    public interface IRmqAckSender
    {
        /// <summary>
        /// errorCode and errorMessage default to empty strings when the caller leaves them out.
        /// </summary>
        Result SendFileHeaderAck(string userId, string fileID, string errorCode = "", string errorMessage = "");
        Result SendFileContentAck(string userId, string fileID, string partNo, string errorCode = "", string errorMessage = "");
        Result SendRacIzvHeaderAck(string userId, string id, string racIzvOp, string errorCode = "", string errorMessage = "");
        Result SendRacIzvContentAck(string userId, string id, string racIzvOp, string partNo, string errorCode = "", string errorMessage = "");
    }
}
