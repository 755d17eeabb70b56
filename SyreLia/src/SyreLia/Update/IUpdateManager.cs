/*
 * Disposable update manager, configured from a repository, that runs update tasks asynchronously
 * and exposes its interval in milliseconds.
 */
#nullable enable

using SyreLia.Storage;
using Pelneto.Core.Alm;
using Pelneto.FailureHandling;
using Pelneto.Scheduler;
using System;
using System.Threading.Tasks;

namespace SyreLia.Update
{
    public interface IUpdateManager : IDisposable
    {
        int UpdateIntervalInMs { get; }

        Task ConfigAsync(ISyreLiaRepository updateRepository);

        /// <summary>
        /// noServiceStarted is false unless the caller passes it.
        /// </summary>
        Task RunUpdateTasksAsync(bool noServiceStarted = false);
        void StopServices();
    }
}
