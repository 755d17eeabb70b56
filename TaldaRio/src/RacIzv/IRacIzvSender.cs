/*
 * Outbound RacIzv request worker with start and stop, and an enqueue that returns a Result.
 */
using System;
using Pelneto.FailureHandling;

namespace TaldaRio.RacIzv
{
// ReSharper disable once InconsistentNaming
    public interface IRacIzvSender : IDisposable
    {
        void Run();
        void StopRacIzvSender();
        Result EnqueueRequest(RacIzvRequest request);
    }
}
