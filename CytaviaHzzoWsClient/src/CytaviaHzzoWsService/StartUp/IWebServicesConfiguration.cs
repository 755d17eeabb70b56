/*
 * Read-only web-service endpoints, selected mode and timeout, as built by
 * WebServicesConfiguration.
 */
using Pelneto.Core;

namespace CytaviaHzzoWsService.StartUp
{
	public interface IWebServicesConfiguration
	{
		string WebServiceMode { get; }

		string HzzoOsigInfoServiceUrl { get; }

		string InfoOthersServiceUrl { get; }

		string WebServiceUrl { get; }

		int HzzoWsTimeout { get; }
	}
}
