/*
 * Lifecycle operations for RacIzv: storage preparation returning an exit status, starting
 * recovery, an async run, and stopping.
 */
using System;
using System.Threading.Tasks;
using Pelneto.Core;

namespace TaldaRio.RacIzv
{
    // ReSharper disable once InconsistentNaming
    public interface IRacIzvCallCentre : IDisposable
    {
        CytaviaExitStatus PrepareStorage();
        void StartRecovery();
        Task RunRacIzv();
        void StopRacIzv();
    }
}
