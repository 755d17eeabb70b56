/*
 * Disposable top-level runner; awaiting CallCentreRunAsync gives the program's exit status.
 */
using System;
using System.Threading.Tasks;
using Pelneto.Core;

namespace TaldaRio
{
    public interface ICallCentre : IDisposable
    {
        Task<CytaviaExitStatus> CallCentreRunAsync();
    }
}
