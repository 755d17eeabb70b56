/*
 * Disposable process with pause, resume and a paused check, with no waiting call.
 */
using System;

namespace Pelneto.Core
{
    public interface IResumeableProcess: IDisposable
    {
        void Pause();
        void Resume();
        bool IsPaused();
    }
}
