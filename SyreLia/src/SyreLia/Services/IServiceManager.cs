/*
 * Manages services: configured asynchronously from a repository, then run and stopped. It is
 * resumable and disposable.
 */
#nullable enable
using SyreLia.Storage;
using Pelneto.Core;
using System;
using System.Threading.Tasks;

namespace SyreLia.Services
{
    public interface IServiceManager : IResumeableProcess, IDisposable
    {
        Task<bool> ConfigAsync(ISyreLiaRepository serviceRepository);
        void RunServices();
        void StopServices();
    }
}
