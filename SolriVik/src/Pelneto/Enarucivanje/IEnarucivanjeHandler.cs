/*
 * Declares a disposable handler that sends an EnarucivanjeListaNarucenihRequest asynchronously,
 * returns a Result and offers a StopRequest call.
 */
using System;
using System.Threading.Tasks;
using Pelneto.FailureHandling;

namespace Pelneto.Enarucivanje
{
    public interface IEnarucivanjeHandler : IDisposable
    {
        void StopRequest();

        Task<Result> SendEnarucivanjeListaNarucenihAsync(EnarucivanjeListaNarucenihRequest message);
    }
}
