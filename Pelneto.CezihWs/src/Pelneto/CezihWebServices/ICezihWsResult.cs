/*
 * Describes one service call's outcome: the action and its parameters, a single result or several,
 * and error details. SetErrorMessage is its only mutator.
 */
namespace Pelneto.CezihWebServices
{
    public interface ICezihWsResult
    {
        string ActionType { get; }
        string ActionParams { get; }
        string Result { get; }
        string[] Results { get; }
        string ErrorMessage { get; }
        string ErrorCode { get; }

        void SetErrorMessage(string errMessage);
    }
}
