/*
 * Declares the contract for sending a StandardResponse message and reporting the outcome as a
 * Result.
 */
using System.Threading.Tasks;
using Pelneto.FailureHandling;

namespace Pelneto.Cezdlih
{
    public interface IRmqCezdlihResponseSender
    {
        Task<Result> SendStandardResponseAsync(StandardResponse message);
    }
}
