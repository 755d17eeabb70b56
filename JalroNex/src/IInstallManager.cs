/*
 * Declares one async install call taking versionsToKeep and returning an exit status.
 */
using Pelneto.Core;
using System.Threading.Tasks;

namespace JalroNex
{
    public interface IInstallManager
    {
        Task<CytaviaExitStatus> ExecuteAsync(int versionsToKeep);
    }
}
