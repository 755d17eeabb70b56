namespace Pelneto.HzzoWs;

/// <summary>
/// Interface defines how to get some parameters used to configure <c>HZZO.WS</c> client. Those
/// parameters are used to configure <c>HZZO.WS</c> client (<see cref="IHzzoWsClientForBIS"/>,
/// <see cref="IHzzoWsClientForDoctor"/>, <see cref="IHzzoWsClientForPharmacy"/>, 
/// <see cref="IHzzoWsClientForSKZZ"/>).
/// </summary>
public interface IHzzoWsConfiguration
{
	/// <summary>
	/// Gets <c>HZZO.WS</c> server operation <c>getInfo</c> url.
	/// </summary>
	string HzzoOsigInfoServiceUrl { get; }

	/// <summary>
	/// Gets the <c>HZZO.WS</c> cliet timeout.
	/// </summary>
	int HzzoWsTimeout { get; }
}
