using CytaviaHzzoWs;

namespace Pelneto.HzzoWs;

/// <summary>
/// Interface defines how to get results which are returned from HZZO.WS server (operation:
/// getinfo).
/// (<see cref="IHzzoWsConfiguration.HzzoOsigInfoServiceUrl"/>).
/// </summary>
public interface IHzzoWsResult
{
	/// <summary>
	/// Gets requested HZZO.WS type of message (operation).
	/// </summary>
	string MessageType { get; set; }

	/// <summary>
	/// Gets request parameters (message elements).
	/// </summary>
	string[] MessageElements { get; set; }

	/// <summary>
	/// Gets HZZO.WS <b>errorek42</b> response parameter. In case of failure 
	/// <see cref="IHzzoWsResult.ErrorCode"/> parameter contain error code (see
	/// <see cref="HzzoWsErrors"/>) or error code returned by
	/// by HZZO.WS service operation (server request handler).
	/// </summary>
	string ErrorCode { get; set; }

	/// <summary>
	/// Gets error message connected to <b>errorek42</b> response parameter. This parameter is set by
	/// default to error message connected to specific HZZO.WS error code (<see cref="ErrorCode"/>).
	/// </summary>
	string? ErrorMessage { get; set; }

	/// <summary>
	/// Gets HZZO.WS operation result in the form of a string which should be converted to associated
	/// type depending on request type (<see cref="MessageType"/>).
	/// </summary>
	string? Result { get; set; }

	/// <summary>
	/// Encode the state of HZZO.WS operation in the form of a serialized string.
	/// </summary>
	/// <returns>An encoded string.</returns>
	string ToTransferData();

	/// <summary>
	/// Decode the state of HZZO.WS operation in the form of a <c>transfer data</c> string.
	/// </summary>
	/// <param name="transferData"> The encoded string received from the remote computer.</param>
	/// <returns><see langword="true"/> if the string is successfully decoded; otherwise, <see langword="false"/></returns>
	bool TryParseTransferData(string transferData);
}
