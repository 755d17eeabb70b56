/*
 * Declares how a stored response is sent back; op prefixes log and error text, and writeResponse
 * defaults to false.
 */
using System;
using System.Threading.Tasks;
using Pelneto.CezdlihStorage;
using Pelneto.FailureHandling;

namespace SolriVik.Cezdlih
{
    public interface ICezdlihResponseHandler
    {
        Task<Result> SendStandardResponseAsync(
            StorageResponseDTO storageResponse,
            string op,
            TimeSpan last,
            bool writeResponse = false);
    }
}
