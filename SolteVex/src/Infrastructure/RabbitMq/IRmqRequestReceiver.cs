/*
 * Handlers for incoming sign-request header and content messages.
 */
namespace SolteVex.Infrastructure.RabbitMq
{
	public interface IRmqRequestReceiver
	{
		void RequestHeaderAction(SignRequestHeader rabbitMessage);
		void RequestContentAction(SignRequestContent rabbitMessage);
	}
}
