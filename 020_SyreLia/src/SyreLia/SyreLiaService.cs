using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Easy.MessageHub;
using Pelneto.FailureHandling;
using SyreLia.GUI;

namespace SyreLia
{
    internal sealed class SyreLiaService : IDisposable
    {
        public SyreLiaService(ISyreLiaContext context, NotifyIcon notifyIcon, NotifyIconController notifyIconController, IMessageHub messageHub, ManualResetEvent sessionEndSignal)
        {
        }
        public Task<Result> InitAsync() => Task.FromResult(Result.Ok());
        public void Start() { }
        public void StopSyreLia() { }
        public void CloseForms() { }
        public void Dispose() { }
    }
}
