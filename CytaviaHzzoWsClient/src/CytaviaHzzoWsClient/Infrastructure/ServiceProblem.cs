/*
 * Immutable message that HzzoWsProxy publishes when a call returns a negative error code.
 */
namespace CytaviaHzzoWsClient.Infrastructure
{
	public class ServiceProblem
	{
		public string Message { get; private set; }

		public ServiceProblem(string message)
		{
			Message = message;
		}
	}
}
