using Pelneto.FailureHandling;

namespace SolteVex.Infrastructure.RabbitMq
{
	public interface IRmqAckSender
	{
		/// <summary>
		/// Empty errorCode means success; a filled one carries an SolteVexErrors value.
		/// </summary>
		Result SendSignRequestHeaderAck(string userId, string fileID, string errorCode = "", string errorMessage = "");
		/// <summary>
		/// partNo is a string so it is sent exactly as received.
		/// </summary>
		Result SendSignRequestContentAck(string userId, string fileID, string partNo, string errorCode = "", string errorMessage = "");
	}
}
