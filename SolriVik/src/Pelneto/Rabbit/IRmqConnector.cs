/*
 * Declares connection-level messages for login, ready, logout and problem reports, each sent
 * asynchronously with a Result, plus a synchronous connectivity check.
 */
using System.Threading.Tasks;
using Pelneto.FailureHandling;

namespace Pelneto.Rabbit
{
    public interface IRmqConnector
    {
        Task<Result> SendLoginAsync();
        Task<Result> SendReadyAsync();
        Task<Result> SendLogoutAsync();
        Task<Result> SendProblemAsync(string errorCode, string errorMessage);
        bool IsConnected();
    }
}
