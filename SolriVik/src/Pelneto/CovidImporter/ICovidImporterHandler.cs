/*
 * Declares a disposable handler that sends a CovidImporterRequest asynchronously, returns a Result
 * and offers a StopRequest call.
 */
using System;
using System.Threading.Tasks;
using Pelneto.FailureHandling;

namespace Pelneto.CovidImporter
{
    public interface ICovidImporterHandler : IDisposable
    {
        void StopRequest();

        Task<Result> SendCovidImporterTestDataAsync(CovidImporterRequest request);
    }
}
