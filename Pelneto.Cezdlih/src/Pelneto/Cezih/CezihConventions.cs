using Pelneto.CovidImporter;

namespace Pelneto.Cezih;

/// <summary>
/// Shared limits and codes used by the web service clients.
/// </summary>
public static class CezihConventions
{
    /// <summary>
    /// Max received size of message needs to be increased, because of raw response.
    /// </summary>
    public const int MaxReceivedMessageSize = 10 * 1_048_576;

    /// <summary>
    /// CezdlihWs retries.
    /// </summary>
    public const int CezdlihWsRetries = 3;

    /// <summary>
    /// CezdlihWs sleep after exception.
    /// </summary>
    public const int CezdlihWsSleepAfterException = 2_000;

    /// <summary>
    /// Success code for AwOrd.
    /// </summary>
    public const string SuccessCodeForAwOrd = "0";

    /// <summary>
    /// Error code for AwOrd.
    /// </summary>
    public const string ErrorCodeForAwOrd = "-1";
}
