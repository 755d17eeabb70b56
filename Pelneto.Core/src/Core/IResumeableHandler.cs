/*
 * Pause and resume, plus WaitResume returning a bool, with or without a maximum wait.
 */
using System;

namespace Pelneto.Core
{
    public interface IResumeableHandler : IDisposable
    {
        void Pause();
        void Resume();
        bool IsPaused();
        bool WaitResume();
        bool WaitResume(TimeSpan maxWait);
    }
}
