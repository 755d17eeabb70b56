namespace CytaviaHzzoWs;

/// <summary>
/// Class HzzoWsErrors contains descriptions of few errors which can be written in 
/// <see cref="Pelneto.HzzoWs.IHzzoWsResult.ErrorCode"/> of of <see cref="Pelneto.HzzoWs.IHzzoWsResult"/>.
/// </summary>
/// <remarks>
/// In addition to this exceptions from HZZO WS-Server are also written to
/// <see cref="Pelneto.HzzoWs.IHzzoWsResult.ErrorCode"/> of <see cref="Pelneto.HzzoWs.IHzzoWsResult"/>
/// instance.
/// </remarks>
public static class HzzoWsErrors
{
	/// <summary>
	/// Specifies service client has error in request.
	/// </summary>
	public const string UnknownRequest = "-1";

	/// <summary>
	/// Specifies general web service client exception (connectivity error, invalide certificate ...).
	/// <seealso cref="System.Net.WebException"/>
	/// </summary>
	public const string WebException = "-101";

	/// <summary>
	/// Specifies general SOAP exception.
	/// <seealso cref="System.Web.Services.Protocols.SoapException"/>
	/// </summary>
	public const string SoapException = "-102";

	/// <summary>
	/// Specifies general SOAP extended exception.
	/// <seealso cref="System.Web.Services.Protocols.SoapHeaderException"/>
	/// </summary>
	public const string SoapDetailedException = "-103";

	/// <summary>
	/// Specifies general error.
	/// <seealso cref="System.Exception"/>
	/// </summary>
	public const string Exception = "-111";

	/// <summary>
	/// Specifies parameter format error.
	/// </summary>
	public const string WrongParameterFormatException = "-1001";

	/// <summary>
	/// Specifies decimal parameter format error.
	/// </summary>
	public const string WrongDecimalParameterFormatException = "ERR_DECIMAL_FORMAT";

	/// <summary>
	/// Specifies DateTime parameter format error.
	/// </summary>
	public const string WrongDateTimeParameterFormatException = "ERR_DATETIME_FORMAT";

	/// <summary>
	/// Specifies short parameter format error.
	/// </summary>
	public const string WrongShortParameterFormatException = "ERR_SHORT_FORMAT";
}
