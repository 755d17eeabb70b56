using System.Threading.Tasks;
using Pelneto.FailureHandling;

namespace Pelneto.Rabbit
{
    public interface IRmqConnector
    {
        /// <summary>
        /// Registrira se na SyreLia
        /// </summary>
        Task<Result> SendLoginAsync();

        /// <summary>
        /// Obavještava CytaviaManger da je klijent spreman za obradu poruka
        /// </summary>
        Task<Result> SendReadyAsync();

        /// <summary>
        /// Odjavljuje se od Managera
        /// </summary>
        Task<Result> SendLogoutAsync();

        /// <summary>
        /// Javlja Manageru da je usao u stanje greske.
        /// </summary>
        Task<Result> SendProblemAsync(string errorCode, string errorMessage);

        /// <summary>
        /// Reports only the current connection state; it does not reconnect.
        /// </summary>
        bool IsConnected();
    }
}
