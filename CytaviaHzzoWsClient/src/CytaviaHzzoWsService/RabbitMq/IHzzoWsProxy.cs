/*
 * Contract for turning one request into a response and reporting statistics for each operation.
 */
namespace CytaviaHzzoWsService.RabbitMq
{
	public interface IHzzoWsProxy
	{
		HzzoWsResponse Consume(HzzoWsRequest request);

		string GetStats();
	}
}
