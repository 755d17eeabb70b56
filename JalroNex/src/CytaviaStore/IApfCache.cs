/*
 * Declares a RootFolder and an async PackageDataDTO lookup by project, deploy technology and local
 * version.
 */
using Pelneto.Core;
using System.Threading.Tasks;

namespace JalroNex.CytaviaStore
{
    public interface IApfCache
    {
        string RootFolder { get; }

        Task<PackageDataDTO> GetPackageAsync(string projectName, DeployTechnology deployTechnology, string localVersion);
    }
}
