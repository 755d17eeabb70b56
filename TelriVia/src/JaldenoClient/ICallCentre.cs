/*
 * Contract for a disposable component whose run returns the program's exit status.
 */
using System.Threading.Tasks;

namespace Pelneto.JaldenoClient
{
    public interface ICallCentre : System.IDisposable
    {
        Task<Core.CytaviaExitStatus> CallCentreRunAsync();
    }
}
