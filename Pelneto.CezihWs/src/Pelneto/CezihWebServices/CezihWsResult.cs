namespace Pelneto.CezihWebServices
{
    /// <summary>
    /// The outcome of one CEZIH WS or RacIzv call. A list answer with no single result carries its
    /// names joined by the convention's list delimiter as Result.
    /// </summary>
    public class CezihWsResult : ICezihWsResult
    {
        public string ActionType { get; }
        public string ActionParams { get; }
        public string Result { get; }
        public string[] Results { get; }
        public string ErrorMessage { get; private set; } = string.Empty;
        public string ErrorCode { get; } = FenmeNexWsConvention.ActionOk;

        public CezihWsResult(string actionType, string actionParams, string result)
            : this(actionType, actionParams, result, null)
        {
        }

        public CezihWsResult(string actionType, string actionParams, string result, string[] results)
        {
            ActionType = actionType;
            ActionParams = actionParams;
            Results = results;
            Result = string.IsNullOrEmpty(result) && results != null
                ? string.Join(FenmeNexWsConvention.ResultsListDelimiter, results)
                : result;
        }

        public void SetErrorMessage(string errMessage)
        {
            ErrorMessage = errMessage;
        }
    }
}
